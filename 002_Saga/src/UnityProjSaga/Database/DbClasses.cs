using Saga.Security;
using Saga.Utils;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using Convert = Saga.Utils.Convert;

namespace Saga.Database
{
    /// <summary>
    /// Base class for all Database classes used in Unity
    /// Provides a simple access to JSON Database data
    /// Use ConvertTo methods for accremental and wanted data structures
    /// </summary>
    /// <example> 
    /// [Db("Saga Database and JSON Parser")]
    /// public class SagaElement : DbBase
    /// {
    ///     [Db("id", database element unique ident)]
    ///     public SafeString ID {get;set;}
    ///     [Db("head")]
    ///     public SafeString Head { get; set; }    
    ///     [Db("body")]
    ///     public SafeString Body { get; set; }
    /// }
    /// 
    /// Create a new SagaElement
    /// SagaElement saga = new SagaElement();
    /// 
    /// JSON string with our Database structur
    /// jsonText=
    /// "{ "id":"id56_89",
    ///    "head":"HelperBase",
    ///    "body":"Information for user output"
    /// }"
    /// 
    /// parse JSON string
    /// saga.Parse(jsonText);
    /// 
    /// When DbBase is abstract
    /// if(!saga.Abstract)
    ///      Debug.Log(saga.Head);
    /// 
    /// create a jsonText string from SagaElement
    /// jsonText=saga.ToString();
    /// </example>
    [TypeConverter(typeof(JSONClassConverter<App42DocumentSystemInfo>))]
    public class App42DocumentSystemInfo : DbBase
    {
        /// <summary>
        /// Original documentid from app42
        /// </summary>
        [Db("$oid")]
        public String TrueDocumentId { get; set; }

    }

    /// <summary>
    /// Base Class for all Database Classes (Elements and Tables)
    /// F12 is your friend here.
    /// </summary>
    public class DbBase
    {
        public int _editorFlag = 0;

        /// <summary>
        /// Default marks an unchanged element. Added and Modified both count as dirty through
        /// _dirty.
        /// </summary>
        public enum EditorState
        {
            Default = 0,
            Added = 1,
            Modified = 2
        }

        /// <summary>
        /// An possible editor state for element
        /// </summary>
        public EditorState _editorState = EditorState.Default;

        /// <summary>
        /// Can be used to reference to other objects. e.g. the _editorState
        /// </summary>
        public System.Object _userData = null;


        #region SagaDB Database for Unity
        /// <summary>
        /// Constructor
        /// </summary>
        public DbBase()
        {
        }

        /// <summary>
        /// Is this Database element and its data is changed and may cause Displayed information be incorrect.
        /// </summary>
        public bool _dirty
        {
            get
            {
                // Added counts as dirty too, so newly added elements also show up in
                // DbTable.dirty.
                return _editorState != EditorState.Default;
            }
            set
            {
                // Setting true always yields Modified, so an Added element loses its Added state.
                // Setting false resets either state to Default.
                _editorState = (value) ? EditorState.Modified : EditorState.Default;
            }
        }

        /// <summary>
        /// A fnd stupid parsing error result in internal paraser when our data is not correct e.g. missing data
        /// </summary>
        public ParseErrorCodes parseError = ParseErrorCodes.None;
        /// <summary>
        /// Available parsing errors
        /// </summary>
        public enum ParseErrorCodes
        {
            None,
            InvalidJSON,
            InvalidJSONClass,
            InvalidJSONArray,
            NotExistingJSONValue
        }

        #region virtuals
        /// <summary>
        /// Database column attribute name that holds the text used to list element in arrays
        /// </summary>
        public virtual string Title
        {
            get
            {
                return "";
            }
        }

        #endregion

        /// <summary>
        /// Table row data in JSONClass value format e.g. jsonText=newObject.ToJSON
        /// </summary>
        [Browsable(false)]
        public JSONClass ToJSON
        {
            get
            {
                // Only public properties that carry a Db attribute are written. They are keyed by
                // the attribute's Name rather than the C# property name, and when a property has
                // several Db attributes the first one returned is used.
                var ocl = new JSONClass();
                var collection = GetType().GetProperties();
                foreach (var property in collection)
                {
                    var attributes = property.GetCustomAttributes(typeof(Db), true);
                    if (attributes.Length > 0)
                    {
                        var attr = attributes[0] as Db;

                        var propertyName = attr.Name;
                        var propertyType = property.PropertyType;
                        // Nested elements are serialized recursively, so the graph of Db
                        // properties must be acyclic. A null nested element is left out entirely
                        // rather than written as null.
                        if (propertyType.IsSubclassOf(typeof(DbBase)) || propertyType == typeof(DbBase))
                        {
                            var el = property.GetValue(this, null) as DbBase;

                            if (el != null)
                            {
                                ocl.Add(propertyName, el.ToJSON);
                            }
                        }
                        else
                        {
                            // Collections other than string are turned into text by their
                            // TypeConverter and parsed back as JSON. Text that is not a JSON array
                            // ends up as a null entry.
                            if (propertyType.GetInterface("IEnumerable") != null && propertyType != typeof(string))
                            {
                                string val = objectToString(property.PropertyType, property.GetValue(this, null));
                                JArray vala = JSON.Parse(val) as JArray;
                                ocl.Add(propertyName, vala);
                            }
                            else
                            {
                                // Every other value, numbers and booleans included, is stored as a
                                // JSON string; an int 5 is written as "5". Parse reads it back
                                // through objectFromString.
                                string val = objectToString(property.PropertyType, property.GetValue(this, null));
                                JSONData valo = new JSONData(val);
                                ocl.Add(propertyName, valo);
                            }
                        }
                    }
                }
                return ocl;
            }
        }

        /// <summary>
        /// Container for internal type convertions betwen string values and generic variables
        /// </summary>
        /// <param name="propertyType">To convert value type</param>
        /// <param name="propertyValue">To convert value</param>
        /// <returns>Converted data stored in generic object</returns>
        public static object objectFromString(Type propertyType, string propertyValue)
        {
            if (propertyType == typeof(SafeString))
            {
                var safe = new SafeString(propertyValue);
                return safe;
            }


            if (propertyType == typeof(SafeInt))
            {
                var safe = new SafeInt(Convert.toInt(propertyValue));
                return safe;
            }
            if (propertyType == typeof(int))
            {
                var safe = Convert.toInt(propertyValue);
                return safe;
            }


            if (propertyType == typeof(SafeFloat))
            {
                var safe = new SafeFloat(Convert.toFloat(propertyValue));
                return safe;
            }


            if (propertyType == typeof(SafeBool))
            {
                var safe = new SafeBool(Convert.toBool(propertyValue));
                return safe;
            }
            if (propertyType == typeof(bool))
            {
                var safe = Convert.toBool(propertyValue);
                return safe;
            }


            if (propertyType == typeof(float))
            {
                var safe = Convert.toFloat(propertyValue);
                return safe;
            }

            if (propertyType == typeof(DateTime))
            {
                var dt = Convert.toDateTime(propertyValue, DateTime.Now);
                return dt;
            }

            if (propertyType == typeof(TimeSpan))
            {
                var dt = Convert.toTimeSpan(propertyValue, TimeSpan.Zero);
                return dt;
            }

            // A null, unknown or differently cased name yields the enum's zero value instead of an
            // exception. The name check is case-sensitive, so the ignoreCase flag of Enum.Parse
            // never comes into play. A numeric string such as "2" also gives the zero value.
            if (propertyType.IsEnum)
            {
                object val = null;
                if (propertyValue == null)
                {
                    val = Activator.CreateInstance(propertyType);
                }
                else
                {
                    var enums = new List<string>(Enum.GetNames(propertyType));
                    if (!enums.Contains(propertyValue))
                    {
                        val = Activator.CreateInstance(propertyType);
                    }
                    else
                    {
                        val = Enum.Parse(propertyType, propertyValue, true);
                    }
                }
                return val;
            }

            TypeConverter tc = null;
            object val3 = null;
            try
            {
                tc = TypeDescriptor.GetConverter(propertyType);
            }
            catch (ArgumentException e)
            {
                Helper.LogWarning(e.Message);
            }

            try
            {
                // The invariant culture is used, so decimal text must use a dot whatever the
                // device locale. Only ArgumentException is caught, and a failed conversion leaves
                // null as the result.
                val3 = tc.ConvertFromString(null, CultureInfo.InvariantCulture, propertyValue);
            }
            catch (ArgumentException e)
            {
                if (propertyType.IsEnum)
                    val3 = Activator.CreateInstance(propertyType);

                Helper.LogWarning(e.Message);

            }
            return val3;
        }

        /// <summary>
        /// Container for internal type convertions betwen string values and generic variables
        /// </summary>
        /// <param name="propertyType">To convert value type</param>
        /// <param name="propertyValue">To convert value</param>
        /// <returns>string value from the generic object</returns>
        public static string objectToString(Type propertyType, object propertyValue)
        {
            if (propertyType == typeof(DateTime))
            {
                return Convert.toString((DateTime)propertyValue);
            }
            if (propertyType == typeof(TimeSpan))
            {
                return Convert.toString((TimeSpan)propertyValue);
            }
            // An enum is written by member name. A value with no named member, such as a
            // combination of flags, falls through to the TypeConverter.
            if (propertyType.IsEnum)
            {
                foreach (FieldInfo field in propertyType.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (field.GetValue(null).Equals(propertyValue))
                        return field.Name;
            }

            TypeConverter tc = null;
            try
            {
                tc = TypeDescriptor.GetConverter(propertyType);
            }
            catch (Exception e)
            {
                Helper.LogWarning(e.Message);
            }

            return tc.ConvertToString(propertyValue);
        }

        /// <summary>
        /// Parse data into instance
        /// here we walk thru the properties and grab the data with the property name with in jsonCollection
        /// we store the data into the property
        /// </summary>
        /// <param name="ocl"></param>
        /// <returns></returns>
        public bool Parse(JSONClass ocl)
        {
            OnParseStarted(ocl);
            // Reset so that the result reflects only this call.
            parseError = ParseErrorCodes.None;

            if (ocl != null)
            {
                if (ocl.AsObject != null)
                {
                    PropertyInfo[] collection = GetType().GetProperties();
                    foreach (PropertyInfo property in collection)
                    {
                        var attributes = property.GetCustomAttributes(typeof(Db), true);
                        if (attributes.Length > 0)
                        {
                            var attr = attributes[0] as Db;

                            var propertyName = attr.Name;
                            if (ocl.m_Dict.ContainsKey(propertyName))
                            {
                                var jd = ocl[propertyName];

                                string propertyValue = "";
                                // A node with children is passed on as its JSON text for the
                                // property's TypeConverter to parse, while a leaf passes its plain
                                // value. An empty array or object has Count 0 and takes the leaf
                                // path.
                                if (jd.Count > 0)
                                {
                                    propertyValue = ((object)jd).ToString();
                                }
                                else
                                {
                                    propertyValue = jd.Value;
                                }


                                var val = objectFromString(property.PropertyType, propertyValue);

                                property.SetValue(this, val, null);
                            }
                        }
                    }
                }
                else
                    parseError = ParseErrorCodes.InvalidJSON;
            }
            else
                parseError = ParseErrorCodes.InvalidJSON;

            OnParseFinished(ocl);
            // True only when no error was recorded. JSON keys without a matching property, and
            // properties without a matching key, are not errors.
            return (parseError == ParseErrorCodes.None);
        }


        /// <summary>
        /// Parse data from JSON container
        /// </summary>
        /// <param name="data">JSON String</param>
        /// <returns></returns>
        public bool Parse(string data)
        {
            if (data != null)
                return Parse(JSON.Parse(data) as JSONClass);
            return false;
        }

        /// <summary>
        /// List of the database property attributes
        /// </summary>
        public Dictionary<string, Db> Attributes
        {
            get
            {
                var ret = new Dictionary<string, Db>();
                var collection = GetType().GetProperties();
                foreach (PropertyInfo property in collection)
                {
                    var attributes = property.GetCustomAttributes(typeof(Db), true);
                    if (attributes != null && attributes.Length > 0)
                    {
                        var attr = attributes[0] as Db;
                        attr.propertyInfo = property;
                        ret[property.Name] = attr;
                    }
                }
                return ret;
            }
        }

        public virtual void OnParseFinished(JSONClass jc)
        {
        }

        public virtual void OnParseStarted(JSONClass jc)
        {
        }

        /// <summary>
        /// List of the database property attributes
        /// </summary>
        public Db DefaultAttribute
        {
            // Returns the first attribute flagged Default, otherwise the first Db attribute found,
            // or null when there is none. "First" follows reflection order, which .NET does not
            // guarantee to be declaration order.
            get
            {
                Db fb = null;
                var attrs = this.Attributes;
                foreach (var attr in attrs)
                {
                    if (fb == null)
                        fb = attr.Value;
                    if (attr.Value.Default == true)
                        return attr.Value;
                }
                return fb;
            }
        }

        /// <summary>
        /// List of the database property attributes
        /// </summary>
        public string DefaultAttributeName
        {
            get
            {
                Db attr = DefaultAttribute;
                if (attr != null)
                {
                    return attr.Name;
                }
                return "";
            }
        }
        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return ((object)ToJSON).ToString();
        }




        /// <summary>
        /// List ALL Db (database) attributes
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<Db> GetDbAttributes(Type type)
        {
            var ret = new List<Db>();
            PropertyInfo[] collection = type.GetProperties();
            foreach (PropertyInfo property in collection)
            {
                var attributes = property.GetCustomAttributes(typeof(Db), true);
                if (attributes.Length > 0)
                {
                    var attr = attributes[0] as Db;
                    attr.propertyInfo = property;
                    ret.Add(attr);
                }
            }
            return ret;
        }

        /// <summary>
        /// Clone этого объекта
        /// </summary>
        public T Clone<T>() where T : DbBase, new()
        {
            T clone = new T();
            clone.Parse(ToJSON);
            return clone;
        }
        #endregion
    }

    /// <summary>
    /// Database element class (single database item in list). 
    /// JSON: Single entry into Databse Table structure
    /// </summary>
    /// <example> Database auto parse
    /// [Db("Database Analysis", "Saga element")]
    /// public class CurrencyData : SagaElement
    /// {
    ///     [Db("value",true)]
    ///     public float BaseValue { get; set; }
    /// }
    /// 
    /// using the database objects, when we faster access our database object propertirs than with
    /// a tidius string search
    /// JSONClass jsonCollector;
    ///
    /// var table=new DbTable<CurrencyData>("SharedCurrencies");
    /// table.Parse(jsonCollector);
    /// </example>
    /// <example>
    /// [Db("Base class for the database element class")]
    /// public class CurrencyData : DbEntity
    /// {
    ///     [Db("value",true)]
    ///     public float BaseValue { get; set; }
    /// }
    /// 
    /// An another option to use the database object structure is using double entry list of
    /// DbTable.
    /// 
    /// var tableDef=new DbTable<DbBase>("SharedCurrencies");
    /// var table=new DbTable<CurrencyData>("SharedCurrencies");
    /// var transaction=Wallet.getTransaction(ref tableDef);
    /// table.SetItems(tableDef);
    /// </example>
    /// 
    public class DbEntity : DbBase
    {
        /// <summary>
        /// Every database element must have an ID element
        /// </summary>
        [Db("id")]
        public SafeString Id { get; set; }

        /// <summary>
        /// Get a newly generated GUID.
        /// </summary>
        [Browsable(false)]
        public static string NewGUID { get { return Guid.NewGuid().ToString(); } }


        /// <summary>
        /// Base class for the database element class
        /// </summary>
        public DbEntity()
        {
            // Each new entity gets a fresh GUID string of 36 characters with hyphens. Parse
            // replaces it whenever the JSON carries an "id" key.
            Id = NewGUID;
        }

    }


    /// <summary>
    /// Database table base class (SagaDB stores data inside tables). 
    /// JSON: Database Table structure
    /// </summary>
    /// <example>
    /// [Db("JSON Database Parser","HelpFiles", [Target class for table])]
    /// public class HelpFiles : DbTable<SagaHelpFile>
    /// {
    /// }
    /// 
    /// [Db("Database Item Class for a database")]
    /// public class SagaHelpFile : DbElement
    /// {
    ///     [Db("textures","TextureList")]
    ///     public SafeString Textures{get;set;}
    /// }
    /// 
    /// 
    /// using the database objects, when we faster access
    /// our database object propertirs than with
    /// a tidius string search
    /// JSONClass jsonCollector;
    ///
    /// var table=new SagaHelpFile("Sagahelp-basics");
    /// table.Parse(jsonCollector);
    /// 
    /// //or in second mode we define the item type and
    /// copy the items into our real table class when data comes in:
    /// var tableDef=new DbTable<SagaHelpFile>("Sagahelp-basics");
    /// var table=new HelpFiles();<
    /// table.SetItems=tableDef.ToArray;
    /// </example>
    /// 
    public class DbTable<T> : List<T>
        where T : DbBase, new()
    {
        /// <summary>
        /// Table descriptor
        /// </summary>
        public SafeString Table;

        /// <summary>
        /// Returns TRUE if this table contains item defined by type DbBase (T: DbBase  ->  DbBase—item)
        /// </summary>
        /// <param name="item">Database elemnt</param>
        public bool Contains(DbBase item)
        {
            // The cast throws InvalidCastException when item is not a T; null passes through.
            return base.Contains((T)item);
        }

        /// <summary>
        /// Items of this table that are marked as changed
        /// </summary>
        public DbTable<T> dirty
        {
            get
            {
                // The result is an unnamed table holding the same instances, not copies.
                var dirtyItems = new DbTable<T>();
                foreach (var item in this)
                {
                    if (item._dirty)
                        dirtyItems.Add(item);
                }
                return dirtyItems;
            }
        }

        /// <summary>
        /// Table database element type that can be ised in derived ToArray<DbEntity>()
        /// </summary>
        public Type EntityType = typeof(T);

        /// <summary>
        /// Constructor
        /// </summary>
        public DbTable()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tableName">Unique table id that must be defined in XML</param>
        public DbTable(string tableName)
        {
            Table = tableName;
        }

        /// <summary>
        /// Convert this table to JSON string
        /// </summary>
        public override string ToString()
        {
            return ((object)ToJSON).ToString();
        }
        /// <summary>
        /// Find an element by an ID
        /// </summary>
        /// <param name="sId">Entitys ID</param>
        /// <returns>DbEntity with ID defined in sId</returns>
        public T findById(string sId)
        {
            int count = this.Count;
            for (int i = 0; i < count; i++)
            {
                T br = this[i];
                DbEntity br2 = br as DbEntity;
				if (br2 != null && (string)br2.Id == sId)
                    return br;
            }
            return null;
        }

        /// <summary>
        /// Extract a range of the table items
        /// </summary>
        /// <param name="start"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public DbTable<T> ToRange(int start, int count = -1)
        {
            var items = new DbTable<T>(Table);
            if (start < 0)
                return items;
            if (start >= Count)
                return items;
            if (count < 0)
                count = Count - start;

            int end = start + count - 1;
            if (end >= Count)
                end = Count - 1;

            for (int i = start; i <= end; i++)
            {
                items.Add(this[i]);
            }
            return items;
        }

        /// <summary>
        /// get an generic array of this cobed database data container
        /// </summary>
        public M[] ToArray<M>()
        where M : class
        {

            var list = new List<M>();

            foreach (var r in this)
            {
                // Items that are not an M become null entries, so the array length always equals
                // Count.
                list.Add(r as M);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Convert this table into T type DbBase array
        /// </summary>
        /// <returns></returns>
        public DbBase[] ToDbArray()
        {

            var list = new List<DbBase>();

            foreach (DbBase item in this)
            {
                list.Add(item);
            }
            return list.ToArray();
        }

        /// <summary>
        /// pick random item from a list
        /// </summary>
        [Browsable(false)]
        public T Random
        {
            get
            {
                // Null on an empty table.
                if (Count > 0)
                {
                    System.Random r1 = new System.Random();
                    int ir1 = r1.Next(Count);
                    return this[ir1];
                }
                return null;
            }
        }

        /// <summary>
        /// Export to JSON array of database items
        /// </summary>
        [Browsable(false)]
        public JArray ToJSON
        {
            get
            {
                var ocl = new JArray();
                int c = 0;
                while (c < Count)
                {
                    T item = this[c];
                    var data = item.ToJSON;
                    ocl.Add(data);
                    c++;
                }
                return ocl;
            }
        }

        /// <summary>
        /// Parsing of the JSONArray
        /// </summary>
        /// <param name="ja"></param>
        /// <returns></returns>
        public bool Parse(JArray ja)
        {
            this.Clear();
            if (ja != null)
            {
                OnParseStarted();
                foreach (JSONClass data in ja)
                {
                    var item = new T();
                    if (item.Parse(data))
                    {
                        this.Add(item);
                    }
                    else
                    {
                        Helper.LogWarning("Table '" + Table + "' didnt' found any element!");
                    }
                }

                if (this.Count == 0)
                {
                    Helper.LogWarning("Table '" + Table + "' didnt' found any element!");
                }
                OnParseFinished();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Parse function for DbBase derived classes
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public bool Parse(string json)
        {
            if (json != null)
            {
                // JSON that is not an array reaches Parse(JArray) as null, which empties the
                // table. A null string returns false and leaves the table untouched.
                var ja = JSON.Parse(json) as JArray;
                return Parse(ja);
            }
            return false;
        }

        /// <summary>
        /// Set database internal T type list of T
        /// </summary>
        public void SetItems(T[] items)
        {
            // Holds the given instances, not copies; a null array just empties the table.
            this.Clear();
            if (items != null)
            {
                this.AddRange(items);
            }
        }

        /// <summary>
        /// Set database internal T type list of T
        /// </summary>
        public void SetItems(List<DbBase> items)
        {
            this.Clear();
            if (items != null)
            {
                foreach (var item in items)
                {
                    // A hard cast: an element that is not a T throws, and the elements added
                    // before it stay in the cleared table.
                    T rr = (T)item;
                    this.Add(rr);
                }
            }
        }

        /// <summary>
        /// Set database internal M type list of T
        /// </summary>
        public void SetItems<M>(List<M> items) where M : DbBase
        {
            this.Clear();
            if (items != null)
            {
                foreach (var item in items)
                {
                    // Unlike the List<DbBase> overload, a mismatched element is added as null
                    // instead of throwing.
                    this.Add(item as T);
                }
            }
        }

        public virtual void OnParseFinished()
        {
        }

        public virtual void OnParseStarted()
        {
        }
    }





    /// <summary>
    /// Lets a DbTable subtype be read from and written as a JSON array string, so a property of
    /// that type round-trips through objectFromString and objectToString. The InstanceDescriptor
    /// describes only the parameterless constructor, so an instance rebuilt from it carries no
    /// rows.
    /// </summary>
    public class JSONTableConverter<T, M> : TypeConverter
    where T : DbTable<M>, new()
    where M : DbBase, new()
    {
        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) return true;
            if (destinationType == typeof(String)) return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                Type[] typeArray = { };
                ConstructorInfo conSID = typeof(T).GetConstructor(typeArray);
                object[] ParamArray = { };
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(conSID, ParamArray);
            }
            if (destinationType == typeof(String))
            {
                T wc = (T)value;
                if (wc != null)
                {
                    return wc.ToString();
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        public override Object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, Object value)
        {
            if (value.GetType() == typeof(string))
            {
                T table = new T();
                string text = (string)value;

                // Text that does not parse as an array yields an empty table rather than null.
                var ja = JObject.Parse(text) as JArray;
                if (ja != null)
                {
                    table.Parse(ja);
                }
                return table;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Lets a DbBase subtype carrying this converter, such as App42DocumentSystemInfo, be parsed
    /// from nested JSON object text by objectFromString. A null value converts to an empty string.
    /// </summary>
    public class JSONClassConverter<T> : TypeConverter
        where T : DbBase, new()
    {
        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)) return true;
            if (destinationType == typeof(String)) return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override Object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, Object value, Type destinationType)
        {
            if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
            {
                Type[] typeArray = { };
                ConstructorInfo conSID = typeof(T).GetConstructor(typeArray);
                object[] ParamArray = { };
                return new System.ComponentModel.Design.Serialization.InstanceDescriptor(conSID, ParamArray);
            }
            if (destinationType == typeof(String))
            {
                var wc = value as T;
                if (wc != null)
                {
                    return wc.ToString();
                }
                return "";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        public override Object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, Object value)
        {
            if (value.GetType() == typeof(string))
            {
                var text = (string)value;
                T single = new T();

                var jcd = JSON.Parse(text);
                // Text that is not a JSON object yields a default T, never null.
                if (jcd != null && jcd.AsObject != null)
                {
                    var ocl = jcd.AsObject;
                    single.Parse(ocl);
                }
                return single;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
