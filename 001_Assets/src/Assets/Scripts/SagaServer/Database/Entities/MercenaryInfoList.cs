/*
 * A DbTable of MercenaryInfo rows, built from a JSON table by its TypeConverter.
 */
using UnityEngine;
using System.ComponentModel;
using SimpleJSON;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;

[TypeConverter(typeof(JSONTableConverter<MercenaryInfoList, MercenaryInfo>))]
public class MercenaryInfoList : DbTable<MercenaryInfo>
{
}
