/*
 * Keeps shapes in two lists, one for DataTextShape and LengthLable items and one for everything
 * else, and presents them as one list in which the other shapes come first and the text items
 * follow. Add routes each item by its type and gives each text item the lowest free tag from 0 to
 * 25, found by GetTag from the tags already in use. The indexer, RemoveAt, CopyTo and the
 * enumerator all turn a combined index into a position in one of the lists by subtracting the
 * count of the first list.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using DrawShape;

public class SELTETRAShapes : ICollection<IShape>, IList<IShape>
{
    /// <summary>
    /// Holds every shape that is not a DataTextShape or LengthLable, in insertion order; these
    /// occupy combined indices 0 to SteelList.Count - 1.
    /// </summary>
    List<IShape> SteelList;
    /// <summary>
    /// Holds DataTextShape and LengthLable items; their combined indices start at SteelList.Count.
    /// </summary>
    List<IShape> DTList;

    public SELTETRAShapes()
    {
        SteelList = new List<IShape>();
        DTList = new List<IShape>();
    }

    public int Count
    {
        get
        {
            // The indexer and enumerator use this sum as the end bound of the combined sequence.
            return SteelList.Count + DTList.Count;
        }
    }
    public List<SteelShape> GetSteels()
    {
        // Returns a new filtered list, so adding to or removing from the result does not change
        // this collection.
        return SteelList.OfType<SteelShape>().ToList();
    }

    #region ICollection Members

    public bool IsReadOnly
    {
        get { return false; }
    }
    public void Add(IShape item)
    {
        if (item is DataTextShape || item is LengthLable)
        {
            if (item is DataTextShape)
            {
                // When the text list already holds more than 26 items, the new item is dropped
                // without any error.
                if (DTList.Count > 26) return;
                DataTextShape datatextshape = (DataTextShape)item;
                (item as DataTextShape).Tag = GetTag();
            }
            else
            {
                if (DTList.Count > 26) return;
                LengthLable lengthtextshape = (LengthLable)item;
                (item as LengthLable).Tag = GetTag();
            }
            DTList.Add(item);
        }
        else
            SteelList.Add(item);
    }
    public int GetTag()
    {
        int tag = 0;           
        // Builds a bitmask of the tags in use, with bit n set when some text item has Tag n; for
        // example, tags 0, 1 and 3 give the mask 0b1011.
        for (int i = 0; i < DTList.Count; i++)
        {
            if (DTList[i] is DataTextShape)
                tag |= 1 << (DTList[i] as DataTextShape).Tag;
            else
                tag |= 1 << (DTList[i] as LengthLable).Tag;
        }
        int result = 0;
        // Takes the lowest clear bit from 0 to 25, so mask 0b1011 gives 2; if all 26 bits are set,
        // result stays 0.
        for (int i = 0; i < 26; i++)
        {
            if ((tag & (1 << i)) == 0)
            {
                result = i;
                break;
            }
        }
        return result;
    }
    public void Clear()
    {
        SteelList.Clear();
        DTList.Clear();
    }

    public bool Contains(IShape item)
    {
        return SteelList.Contains(item) || DTList.Contains(item);
    }

    public void CopyTo(IShape[] array, int arrayIndex)
    {
        SteelList.CopyTo(array, arrayIndex);
        // Text items are written directly after the other shapes, matching the order the indexer
        // uses.
        DTList.CopyTo(array, arrayIndex + SteelList.Count);
    }

    public bool Remove(IShape item)
    {
        if (item is DataTextShape || item is LengthLable) DTList.Remove(item);
        else SteelList.Remove(item);
        return true;
    }
    #endregion

    #region IList Members

    public IShape this[int index]
    {
        get
        {
            // For example, with 3 other shapes, index 4 reads DTList[1].
            if (index < SteelList.Count)
            {
                return SteelList[index];
            }
            else
            {
                return DTList[index - SteelList.Count];
            }
        }
        set
        {
            if (index < SteelList.Count)
            {
                SteelList[index] = value;
            }
            else
            {
                DTList[index - SteelList.Count] = value;
            }
        }
    }
    public int IndexOf(IShape item)
    {
        return 0;
    }

    public void Insert(int index, IShape item)
    {
        // The item is appended to the list that matches its type.
        if (item is DataTextShape || item is LengthLable) DTList.Add(item);
        else SteelList.Add(item);
    }

    /// <summary>
    /// Uses the same index mapping as the indexer, so the following items in that list move down by
    /// one.
    /// </summary>
    public void RemoveAt(int index)
    {
        if (index < SteelList.Count)
        {
            SteelList.RemoveAt(index);
        }
        else
        {
            DTList.RemoveAt(index - SteelList.Count);
        }
    }
    #endregion

    #region IEnumerable<IShape> Members

    public IEnumerator<IShape> GetEnumerator()
    {
        return new Enumerator(this);
    }

    #endregion

    #region IEnumerable Members

    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        return new Enumerator(this);
    }

    #endregion

    /// <summary>
    /// Walks the collection through the indexer, so it returns the other shapes first and then the
    /// text items.
    /// </summary>
    public struct Enumerator : IEnumerator<IShape>
    {
        SELTETRAShapes _list;
        IShape _current;
        int _index;

        internal Enumerator(SELTETRAShapes list)
        {
            _list = list;
            _current = null;
            _index = 0;
        }

        #region IEnumerator<IShape> Members

        public IShape Current
        {
            get
            {
                return _current;
            }
        }

        #endregion

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get
            {
                return _current;
            }
        }

        public bool MoveNext()
        {
            // Count is read again on each call; Current is null until the first successful
            // MoveNext.
            if (_index == _list.Count)
            {
                return false;
            }
            _current = _list[_index++];
            return true;
        }

        public void Reset()
        {
            // Returns to the position before the first item, so the next MoveNext yields index 0
            // again.
            _current = null;
            _index = 0;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
