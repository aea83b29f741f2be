/*
 * Wraps a serialized list in a ScriptableObject so an asset can hold an ordered collection of any
 * reference type, with add, insert, remove, get and replace by index; bad indexes throw just as
 * List does.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScriptableObjectDatabase<T> : ScriptableObject where T : class
{
    [SerializeField] protected List<T> database = new List<T>();

    public void Add(T item)
    {
        database.Add(item);
    }

    public void Insert(int index, T item)
    {
        database.Insert(index, item);
    }

    public void Remove(T item)
    {
        database.Remove(item);
    }

    public void Remove(int index)
    {
        database.RemoveAt(index);
    }

    public int Count
    {
        get
        {
            return database.Count();
        }
    }

    public T Get(int index)
    {
        return database.ElementAt(index);
    }

    public void Replace(int index, T item)
    {
        database[index] = item;
    }
}
