/*
 * Wraps a generic enumerator of string-to-JsonData pairs so ordered JSON object entries can be
 * walked through the non-generic IDictionaryEnumerator interface. Every member forwards to the
 * wrapped enumerator, so MoveNext must return true before Current, Entry, Key or Value are read.
 */
using System.Collections;
using System.Collections.Generic;


namespace LitJson
{
    internal class OrderedDictionaryEnumerator : IDictionaryEnumerator
	{
		IEnumerator<KeyValuePair<string, JsonData>>
			list_enumerator;


		public object Current {

			get { return Entry; }
		}

		public DictionaryEntry Entry {
			get {
				KeyValuePair<string, JsonData> curr = list_enumerator.Current;
				// A new DictionaryEntry is built from the current pair on each read, and Current
				// returns it boxed.
				return new DictionaryEntry (curr.Key, curr.Value);
			}
		}

		public object Key {
			get { return list_enumerator.Current.Key; }
		}

		public object Value {
			get { return list_enumerator.Current.Value; }
		}


		public OrderedDictionaryEnumerator (
			IEnumerator<KeyValuePair<string, JsonData>> enumerator)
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
