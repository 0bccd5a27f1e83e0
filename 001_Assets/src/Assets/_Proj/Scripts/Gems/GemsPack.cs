/*
 * Describes one gem pack read from database data, with each property bound to the JSON key named
 * in its Db attribute. Cost has no Db attribute, unlike CostAnalitics and the other properties.
 */
using UnityEngine;
using SimpleJSON;
using System.ComponentModel;
using System;
using Random = UnityEngine.Random;

[TypeConverter(typeof(Saga.Database.JSONClassConverter<GemsPack>))]
public class GemsPack : Saga.Database.DbBase
{
    public GemsPack()
    {
    }

    

    [Saga.Database.Db("sku")]
    public string SKU { get; set; }

    [Saga.Database.Db("tid")]
    public string TitleId { get; set; }

    [Saga.Database.Db("did")]
    public string DescriptionId { get; set; }

    [Saga.Database.Db("icon")]
    public string Icon { get; set; }

    [Saga.Database.Db("gems")]
    public int GemsCount { get; set; }


    [Saga.Database.Db("cost")]
    public float CostAnalitics { get; set; }

    public float Cost { get; set; }

    [Saga.Database.Db("currency")]
    public string Currency { get; set; }
}
