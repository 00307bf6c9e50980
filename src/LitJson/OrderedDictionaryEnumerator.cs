/*
 * Adapts a generic enumerator over string–JsonData pairs to the non-generic IDictionaryEnumerator.
 * MoveNext and Reset pass straight through to it.
 */
using System.Collections;
using System.Collections.Generic;

namespace LitJson
{
	internal class OrderedDictionaryEnumerator : IDictionaryEnumerator, IEnumerator
	{
		IEnumerator<KeyValuePair<string, JsonData>> list_enumerator;

		public object Current {
			get { return Entry; }
		}
    
		public DictionaryEntry Entry {
			// A new DictionaryEntry is built on every read, and Current returns that boxed entry.
			get {
				KeyValuePair<string, JsonData> curr = list_enumerator.Current;
				return new DictionaryEntry (curr.Key, curr.Value);
			}
		}
    
		public object Key {
			get { return list_enumerator.Current.Key; }
		}

		public object Value {
			get { return list_enumerator.Current.Value; }
		}

		public OrderedDictionaryEnumerator (IEnumerator<KeyValuePair<string, JsonData>> enumerator)
		{
			list_enumerator = enumerator;
		}
	
		public bool MoveNext ()
		{
			return list_enumerator.MoveNext ();
		}
    
		public void Reset ()
		{
			list_enumerator.Reset ();
		}
	}
}
