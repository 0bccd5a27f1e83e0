/*
 * Wraps a single integer under the val key so it can be stored as a database object; IntList holds
 * a table of these wrappers.
 */
using UnityEngine;
using SimpleJSON;
using System.ComponentModel;

[TypeConverter(typeof(Saga.Database.JSONClassConverter<Int>))]
public class Int : Saga.Database.DbBase {
    public Int() {
    }
    public Int(int val) {
        this.val = val;
    }
    [Saga.Database.Db("val")]
    public int val { get; set; }    
}

[TypeConverter(typeof(Saga.Database.JSONTableConverter<IntList, Int>))]
public class IntList : Saga.Database.DbTable<Int> {
    public IntList() {
    }
}
