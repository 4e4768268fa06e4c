/*
 * Keeps a capped rolling list of text lines alongside a sorted set of named text values.
 * Add(string) appends a line and drops the oldest once the cap is reached, while the string
 * indexer and Add(property, value) insert or overwrite named entries. Clear empties only the line
 * list and leaves the named values in place.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Legends.Common
{
    public class ConsoleText
    {
        int _maxItems;

        /// <summary>
        /// The parameterless form caps the line list at 10.
        /// </summary>
        public ConsoleText()
            : this(10)
        {            
        }

        List<string> _items = new List<string>();
        SortedList<string,string> _properties = new SortedList<string,string>();

        public ConsoleText(int maxItems)
        {
            _maxItems = maxItems;            
        }

        public SortedList<string, string> NamedText
        {
            get { return _properties; }
        }

        public int MaxItems
        {
            get
            {
                return _maxItems;
            }
        }

        public int Count
        {
            get { return _items.Count; }            
        }

        public string this[int index]
        {
            get 
            {
                return _items[index];
            }
        }

        public string this[string name]
        {
            get
            {
                string result;
                // An unknown name leaves result at its default, so the getter returns null instead
                // of throwing.
                _properties.TryGetValue(name, out result);
                return result;
            
            }
            set 
            {
                if (_properties.ContainsKey(name))
                {
                    _properties[name] = value;
                }
                else
                {
                    _properties.Add(name, value);
                }
            }
        }

        public void Clear()
        {
            _items.Clear();
        }

        public void Add(string textLine)
        {
            // With a cap of 3 and three lines held, adding a fourth removes index 0 first, so the
            // count stays at 3. A cap of zero or less still keeps one line, because each add after
            // the first replaces the line already there.
            if (_items.Count > 0 && _items.Count >= _maxItems)
            {
                 _items.RemoveAt(0);
            }

            _items.Add(textLine);
        }

        public void Add(string property, string value)
        {
            this[property] = value;
        }
    }
}
