// Stand-in for the Malee reorderable-list plug-in's ReorderableArray: a serializable list (the
// items live in the serialized field "array", so cloning copies them like any list field).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Malee
{
    [Serializable]
    public class ReorderableArray<T> : IEnumerable<T>
    {
        public List<T> array = new List<T>();

        public int Count
        {
            get { return array.Count; }
        }

        public T this[int index]
        {
            get { return array[index]; }
            set { array[index] = value; }
        }

        public void Add(T item)
        {
            array.Add(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return array.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return array.GetEnumerator();
        }
    }
}
