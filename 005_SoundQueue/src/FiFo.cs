/*
 * A first-in, first-out queue over a list: add appends at the end, and get removes and returns the
 * oldest element, throwing EmptyStructureException when empty.
 */
using System;
using System.Collections.Generic;

namespace SoundQueue
{
	
	class FiFo<T>
	{
		List<T> elements;
		
		public FiFo()
		{
			this.elements = new List<T>();
		}
		
		public void add(T element)
		{
			this.elements.Add(element);
		}
		
		public T get()
		{
			if (this.elements.Count == 0)
			{
				 throw new EmptyStructureException();
			}
			T element = this.elements[0];
			// Remove deletes the first equal element, which is always this one at index 0.
			this.elements.Remove(element);
			return element;
		}
		public int Count
		{
			get { return elements.Count; }
		}

		internal void clear ()
		{
			elements.Clear();
		}
	}
	class EmptyStructureException:Exception
	{
		public EmptyStructureException()
		{
			
		}
	}
	
}
