/*
 * A serializable pair of same-typed values. It can be indexed with 0 or 1, enumerated as elem1
 * then elem2, picked at random, swapped in place, and checked for equality.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VelvoMex {
	[Serializable]
	public struct TwoElements<T> : IEnumerable<T> {
		public			T		elem1;
		public			T		elem2;
	
		/// <summary>
		/// The integer Range excludes its max, so each element is picked with equal odds.
		/// </summary>
		public	T	random					{	get { return this[UnityEngine.Random.Range(0, 2)];	}	}
		/// <summary>
		/// Uses elem1's Equals; a null reference-type elem1 throws here.
		/// </summary>
		public	bool	isElementsEqual			{	get { return this.elem1.Equals(this.elem2);			}	}

		public	T	this[int idx] {
			get { 
				switch(idx) {
					case 0 : return this.elem1;
					case 1 : return this.elem2;
					default:
						// Any index other than 0 or 1 throws in both the getter and the setter.
						throw new System.IndexOutOfRangeException();
				}
			}
			set {
				switch(idx) {
					case 0 : this.elem1 = value;	break;
					case 1 : this.elem2 = value;	break;
					default:
						throw new System.IndexOutOfRangeException();
				}
			}
		}

        public TwoElements(T elem1, T elem2) {
		    this.elem1 = elem1;
            this.elem2 = elem2;
	    }

        public	IEnumerator<T>	GetEnumerator()	{
			// Enumeration yields the current fields, so elem1 always comes first.
			yield return this.elem1;
			yield return this.elem2;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

		public	void			Switch()						{
			JUtility.Switch(ref this.elem1, ref this.elem2);
		}
		public	override string	ToString()						{ return string.Format("element1 - {0}, element2 - {1}", this.elem1, this.elem2);	}
    }
}
