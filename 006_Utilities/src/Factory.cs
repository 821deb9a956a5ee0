/*
 * Creates objects by name from registered prototypes. Each FactoryClass subclass is registered as
 * an instance under its ObjectType. Factory<T>.Create looks that prototype up, asks it to create
 * an object from either a name or a TaldarixInitializer, and casts the result to T. The table is a
 * static field of a generic class, so all Factory<T> instances with the same T share one set of
 * entries, and each different T has its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Utilities
{
    public abstract class FactoryClass
    {
        public abstract FactoryClass Create(string Name);
        public abstract FactoryClass Create(TaldarixInitializer Initializer);
        
        public FactoryClass()
        {}

        public FactoryClass(string name)
        {
            ObjectType = name;
        }

        /// <summary>
        /// This is the key used for registration. It must not be null, because Hashtable rejects
        /// null keys when Add checks Contains.
        /// </summary>
        public string ObjectType { get; set; }
    }

    public class Factory<T> where T : FactoryClass
    {
        protected static Hashtable _objectTable = new Hashtable();

        public Factory()
        {}

        public bool Add(T type)
        {
            if (type != null)
            {
                // Duplicates are refused: a second prototype with the same ObjectType makes Add
                // return false, and the first one stays registered.
                if(!_objectTable.Contains(type.ObjectType))
                {
                    _objectTable.Add(type.ObjectType, type);
                    return true;
                }
            }
            return false;
        }

        public bool Remove(T type)
        {
            if (type != null )
            {
                if(_objectTable.Contains(type.ObjectType))
                {
                    // Removal is by key, so any object with the same ObjectType removes the
                    // registered entry, not only that same instance.
                    _objectTable.Remove(type.ObjectType);
                    return true;
                }
            }
            return false;
        }

        public bool Clear()
        {
            _objectTable.Clear();
            return true;
        }

        public T Create(string Type)
        {
            // Casting null to string selects the name overload. A bare null would be ambiguous
            // with the TaldarixInitializer overload.
            return Create(Type, (string)null);
        }

        public T Create(string Type, string Name)
        {
            T type = null;
       
            if (Type == null) return null;
            try
            {
                FactoryClass factoryType = (FactoryClass)_objectTable[Type];

                // An unknown key returns null from the table and throws here. That exception, and
                // a failed cast to T, are swallowed, so Create returns null.
                type = (T)factoryType.Create(Name);
            }
            catch (Exception)
            { }

            return type;
        }

        public T Create(string Type, TaldarixInitializer initializer)
        {
            T type = null;

            if (Type == null) return null;
            try
            {
                FactoryClass factoryType = (FactoryClass)_objectTable[Type];

                type = (T)factoryType.Create(initializer);
            }
            catch (Exception)
            { }
            return type;
        }

        public List<string> TypeList
        {
            get
            {
                List<string> typeList = new List<string>();

                // The order follows Hashtable enumeration, not the order of Add calls.
                foreach (DictionaryEntry entry in _objectTable)
                {
                    typeList.Add((string)entry.Key);
                }

                return typeList;
            }
        }
    }
}
