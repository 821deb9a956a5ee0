using System;
using System.Runtime.Serialization;

namespace Utilities
{
    /// <summary>
    /// ArrayIndexer provides an array abstraction. The array can contain a list of items read by
    /// calling a _getMethod delegate. There is also provided a _setMethod that can be called by the user
    /// when the array element is altered.
    /// 
    /// If you set the Cache parameter then each array element will be cached when read. An attempt will be 
    /// made to reread it again before the cached value expires.
    /// </summary>
    [Serializable]
    public class ArrayIndexer<T> : ISerializable
    {
        /// <summary>
        /// Get an array item.
        /// </summary>
        /// <param name="index">Index of item.</param>
        /// <returns>The item at indicated index.</returns>
        public delegate T GetMethod(int index);
        /// <summary>
        /// Set an array item.
        /// </summary>
        /// <param name="index">Index of item to set.</param>
        /// <param name="value">Item to add at indicated index.</param>
        public delegate void SetMethod(int index, T value);

        /// <summary>
        /// The internal array
        /// </summary>
        protected T[] _theArray;
        /// <summary>
        /// Cached array element flags. False indicates the element needs re-reading
        /// </summary>
        protected bool[] _changed;
        /// <summary>
        /// True if we are caching our values
        /// </summary>
        protected bool _cacheThis;
        /// <summary>
        /// The delegate method used to get an item of the array
        /// </summary>
        protected GetMethod _getMethod;
        /// <summary>
        /// The delegate method used to set an item of the array
        /// </summary>
        protected SetMethod _setMethod;

        /// <summary>
        /// Version of this object.
        /// Bump this when changes to the element structure are made.
        /// </summary>
        private int _objectVersion = 0;

        #region constructors

        /// <summary>
        /// Constructor.
        /// Initializes the refreshable specifying no source.
        /// </summary>
        public ArrayIndexer()
        {
            Initialize(0);
        }

        /// <summary>
        /// Initiate the array with the specified number of empty elements
        /// </summary>
        /// <param name="size">Number of empty elements </param>
        public ArrayIndexer(int size)
        {
            Initialize(size);
        }

        /// <summary>
        /// Constructor.
        /// Initializes the refreshable specifying initial contents.
        /// </summary>
        /// <param name="size">Size of the array.</param>
        /// <param name="getMethod">The delegate method used to get an item of the array.</param>
        /// <param name="setMethod">The delegate method used to set an item of the array.</param>
        public ArrayIndexer(int size, GetMethod getMethod, SetMethod setMethod)
        {
            Initialize(size);
            _getMethod += getMethod;
            _setMethod += setMethod;

            if (_getMethod != null)
            {
                for (int index = 0; index < size; index++)
                {
                    _theArray[index] = getMethod(index);
                }
            }
        }

        /// <summary>
        /// Constructor.
        /// Initializes the refreshable specifying initial contents.
        /// </summary>
        /// <param name="size">Size of the array.</param>
        /// <param name="getMethod">The delegate method used to get an item of the array.</param>
        /// <param name="setMethod">The delegate method used to set an item of the array.</param>
        /// <param name="cacheIt">True if we are caching our data.</param>
        public ArrayIndexer(int size, GetMethod getMethod, SetMethod setMethod, bool cacheIt)
        {
            Initialize(size);
            _cacheThis = cacheIt;
            _getMethod += getMethod;
            _setMethod += setMethod;

            if (_getMethod != null)
            {
                for (int index = 0; index < size; index++)
                {
                    _theArray[index] = getMethod(index);
                }
            }
        }
        /// <summary>
        /// Constructor.
        /// Initializes the refreshable specifying initial contents.
        /// </summary>
        /// <param name="arrayContents">The array contents.</param>
        public ArrayIndexer(T[] arrayContents)
        {
            Initialize(arrayContents, null, null, false);
        }

        /// <summary>
        /// Constructor.
        /// Initializes the refreshable specifying initial contents.
        /// </summary>
        /// <param name="arrayContents">The initial contents.</param>
        /// <param name="getMethod">The delegate method used to get an item of the array.</param>
        /// <param name="setMethod">The delegate method used to set an item of the array.</param>
        public ArrayIndexer(T[] arrayContents, GetMethod getMethod, SetMethod setMethod)
        {
            Initialize(arrayContents, getMethod, setMethod, false);
        }

        /// <summary>
        /// Constructor.
        /// Initializes the refreshable specifying initial contents.
        /// </summary>
        /// <param name="arrayContents">The initial contents.</param>
        /// <param name="getMethod">The delegate method used to get an item of the array.</param>
        /// <param name="setMethod">The delegate method used to set an item of the array.</param>
        /// <param name="cacheIt">True if we are caching our data.</param>
        public ArrayIndexer(T[] arrayContents, GetMethod getMethod, SetMethod setMethod, bool cacheIt)
        {
            Initialize(arrayContents, getMethod, setMethod, cacheIt);
        }

        /// <summary>
        /// Constructor.
        /// Initializes the refreshable copying another refreshable.
        /// </summary>
        /// <param name="anotherArray">The refreshable object to copy.</param>
        public ArrayIndexer(ArrayIndexer<T> anotherArray)
        {
            Initialize(anotherArray._theArray, anotherArray._getMethod, anotherArray._setMethod, anotherArray._cacheThis);
        }

        /// <summary>
        /// Constructor.
        /// Required to deserialize.
        /// </summary>
        /// <param name="info">Serialize records.</param>
        /// <param name="ctxt">Serialization specification.</param>
        public ArrayIndexer(SerializationInfo info, StreamingContext ctxt)
        {
            try
            {
                // This may fail if the Array is created without this array element.
                // This would mean the file was saved with element version 0.
                this._objectVersion = (int)info.GetValue("Version", typeof(int));
            }
            catch
            {
                // In this case we just say this is objectVersion 0. 
                this._objectVersion = 0;
            }
            _theArray = (T[])info.GetValue("Elements", typeof(T[]));
            _getMethod += (GetMethod)info.GetValue("GetMethod", typeof(GetMethod));
            _setMethod += (SetMethod)info.GetValue("SetMethod", typeof(SetMethod));
            _cacheThis = (bool)info.GetValue("CacheData", typeof(Boolean));

            _changed = new bool[_theArray.Length];
            for (int i = 0; i < _theArray.Length; i++)
            {
                _changed[i] = true;
            }
        }

        #endregion

        #region ISerializable methods

        /// <summary>
        /// The object data.
        /// </summary>
        /// <param name="info">Serialize records.</param>
        /// <param name="ctxt">Serialization specification.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            _objectVersion = 0;
            info.AddValue("Version", _objectVersion);
            info.AddValue("Elements", _theArray);
            info.AddValue("GetMethod", _getMethod);
            info.AddValue("SetMethod", _setMethod);
            info.AddValue("CacheData", _cacheThis);
        }

        #endregion

        #region private methods

        private void Initialize(int size)
        {
            _theArray = new T[size];
            _changed = new bool[size];
            _cacheThis = true;
            _getMethod = null;
            _setMethod = null;

            for (int index = 0; index < size; index++)
            {
                _changed[index] = true;
            }
        }

        private void Initialize(T[] theArray, GetMethod getMethod, SetMethod setMethod, bool cacheIt)
        {
            Initialize(theArray.Length);
            _cacheThis = cacheIt;
            Copy(theArray);
            _getMethod += getMethod;
            _setMethod += setMethod;
        }

        #endregion

        #region public method

        /// <summary>
        /// Copy the contents of the theArray into this object
        /// </summary>
        /// <param name="theArray">source array.</param>
        /// <param name="resize">resize controls if it is permissable to resize. If
        /// false than the source array will be mapped into this object.</param>
        public void Copy(T[] theArray, bool resize)
        {
            if (theArray == null)
            {
                throw new Exception("Attempt to copy empty array into an ArrayIndexer");
            }

            // We have to handle the special case where this ArrayIndexer is has no contents.
            if (_theArray.Length != theArray.Length && resize)
            {
                Initialize(theArray, _getMethod, _setMethod, _cacheThis);
            }
            else
            {
                // get shortest array so we don't go out of bounds.
                int shortest = theArray.Length;
                if (shortest > _theArray.Length) shortest = _theArray.Length;

                // Copy item by item so if there is a _setMethod it gets called
                for (int index = 0; index < shortest; index++)
                {
                    this[index] = theArray[index];
                }
            }
        }

        /// <summary>
        /// Override the items in this ArrayIndexer only. Do not resize this ArrayIndexer
        /// if the source one is bigger or smaller.
        /// </summary>
        /// <param name="theArray">Source array.</param>
        public void Copy(T[] theArray)
        {
            Copy(theArray, false);
        }

        /// <summary>
        /// Override the items in this ArrayIndexer only. Do not resize this ArrayIndexer
        /// if the source one is bigger or smaller.
        /// </summary>
        /// <param name="source">Source array.</param>
        public void Copy(ArrayIndexer<T> source)
        {
            Copy(source._theArray);
        }

        /// <summary>
        /// Override the items in this ArrayIndexer only. Resize this ArrayIndexer
        /// if the source one is bigger or smaller.
        /// </summary>
        /// <param name="source">Source array.</param>
        /// <param name="resize">Resize the destination to match the source.</param>
        public void Copy(ArrayIndexer<T> source, bool resize)
        {
            Copy(source._theArray, resize);
        }

        /// <summary>
        /// Index access to the array.
        /// </summary>
        /// <param name="index">Index to the array.</param>
        /// <returns></returns>
        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= _theArray.Length)
                {
                    throw new Exception(string.Format("index out of range 0 to {0} for ArrayIndexer", _theArray.Length));
                }

                // (re)read the element
                if ((_cacheThis == false || _changed[index]) && _getMethod != null)
                {
                    _theArray[index] = _getMethod(index);
                    _changed[index] = false;
                }

                return _theArray[index];
            }
            set
            {
                if (index < 0 || index >= _theArray.Length)
                {
                    throw new Exception(string.Format("index out of range 0 to {0} for ArrayIndexer", _theArray.Length));
                }

                // Save new element value.
                if (_setMethod != null)
                {
                    _setMethod(index, value);
                }
                _changed[index] = true;
                _theArray[index] = value;
            }
        }

        /// <summary>
        /// Returns the number of elements, or length of, the array.
        /// </summary>
        public int Length
        {
            get { return _theArray.Length; }
        }

        /// <summary>
        /// Add a method used to get the array elements.
        /// </summary>
        /// <param name="getMethod">The method used to get an array element.</param>
        public void AddGetMethod(GetMethod getMethod)
        {
            _getMethod += getMethod;
        }

        /// <summary>
        /// Add a method used to set the array elements.
        /// </summary>
        /// <param name="setMethod">The method used to set an array element.</param>
        public void AddSetMethod(SetMethod setMethod)
        {
            _setMethod += setMethod;
        }

        /// <summary>
        /// Remove a method used to get an array element.
        /// </summary>
        /// <param name="getMethod">Method used to get an array element.</param>
        public void RemoveGetMethod(GetMethod getMethod)
        {
            _getMethod -= getMethod;
        }

        /// <summary>
        /// Remove a method used to set an array element.
        /// </summary>
        /// <param name="setMethod">Method used to set an array element.</param>
        public void RemoveSetMethod(SetMethod setMethod)
        {
            _setMethod -= setMethod;
        }

        /// <summary>
        /// Add methods that are used to get and set the array elements
        /// </summary>
        /// <param name="getMethod">Method used to get an array element.</param>
        /// <param name="setMethod">Method used to set an array element.</param>
        public void AddMethods(ArrayIndexer<T>.GetMethod getMethod, ArrayIndexer<T>.SetMethod setMethod)
        {
            if (getMethod != null) _getMethod += getMethod;
            if (setMethod != null) _setMethod += setMethod;
        }

        /// <summary>
        /// Removed methods that are used to get and set the array elements.
        /// </summary>
        /// <param name="getMethod">Method used to get an array element.</param>
        /// <param name="setMethod">Method used to set an array element.</param>
        public void RemoveMethods(ArrayIndexer<T>.GetMethod getMethod, ArrayIndexer<T>.SetMethod setMethod)
        {
            if (getMethod != null) _getMethod -= getMethod;
            if (setMethod != null) _setMethod -= setMethod;
        }

        #region implicit operators to this array class

        /// <summary>
        /// Convert to an ArrayIndexer object to a .NET array.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static implicit operator T[](ArrayIndexer<T> x)
        {
            if (x == null) return null;
            if (x._getMethod != null)
            {
                for (int index = 0; index < x._theArray.Length; index++)
                {
                    x._theArray[index] = x._getMethod(index);
                }
            }
            return x._theArray;
        }

        /// <summary>
        /// Convert a .NET array to an ArrayIndexer object.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static implicit operator ArrayIndexer<T>(T[] x)
        {
            return new ArrayIndexer<T>(x);
        }

        /// <summary>
        /// Convert a single item to an ArrayIndexer object.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public static implicit operator ArrayIndexer<T>(T x)
        {
            return new ArrayIndexer<T>(new T[1] { x });
        }

        #endregion

        #endregion
    }
}
