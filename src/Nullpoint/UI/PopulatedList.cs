/*
 * Keeps a row of UI elements cloned from a hidden prototype in step with a list of keys, pairing
 * each key with the GameObject at the same index. Add takes a pooled inactive element or
 * instantiates a new one, runs the configure callback, then parents it beside the prototype and
 * shows it. RemoveAt and Clear hide elements and pool them until the pool holds maxInactive,
 * destroying the rest. SyncWith reconfigures elements in place, appends extras and trims surplus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI {
	
	public class PopulatedList<T> {

		private GameObject _elementPrototype;
		private int _maxInactive;

		public PopulatedList(GameObject elementPrototype, int maxInactive, IEnumerable<T> initialList, Action<T, GameObject, int> configureElement) {

			// Protected elementPrototype
			if (elementPrototype == null) {
				throw new ArgumentNullException("elementPrototype", "PopulatedList elementPrototype must be set");
			}
			_elementPrototype = elementPrototype;
			// Hiding the prototype keeps it out of view, and clones made from it start inactive
			// until Add activates them.
			_elementPrototype.gameObject.SetActive(false);

			// maxInactive caps the reuse pool; with 0 every removed element is destroyed, since
			// Count >= 0 always holds.
			this._maxInactive = maxInactive;
			this._configureElement = configureElement;

			// Add Initial List
			if (initialList != null) {
				AddRange(initialList);
			}

		}

		private Action<T, GameObject, int> _configureElement;
		
		private Stack<GameObject> _inactiveElements = new Stack<GameObject>();
		private List<T> _keys = new List<T>();
		private List<GameObject> _elements = new List<GameObject>();

		// Add an item to the list
		public void AddRange(IEnumerable<T> range) {
			foreach (T key in range) {
				Add(key);
			}
		}
		// Add an item to the list
		public void Add(T key) {
			GameObject newElement = null;

			if (_inactiveElements.Count > 0) {
				newElement = _inactiveElements.Pop();
			} else {
				newElement = GameObject.Instantiate(_elementPrototype);
			}

			if (newElement == null) {
				throw new NullReferenceException("PopulatedList could not generate valid newElement");
			}

			if (_configureElement != null) {
				// The index passed is the position the element is about to take, because it is
				// appended afterwards; with three elements present the new one receives 3.
				_configureElement(key, newElement, _elements.Count);
			}

			// Set the parent but don't bother re-running Awake to activate the object
			newElement.transform.SetParent(_elementPrototype.transform.parent, false);
			newElement.SetActive(true);
			
			_keys.Add(key);
			_elements.Add(newElement);
		}

		// Clear out the list
		public void Clear() {
			for(int i = _elements.Count - 1; i >= 0; i--) {
				_elements[i].SetActive(false);
				if (_inactiveElements.Count >= _maxInactive) {
					UnityEngine.Object.Destroy(_elements[i]);
				} else {
					_inactiveElements.Push(_elements[i]);
				}
			}
			_keys.Clear();
			_elements.Clear();
		}

		// Match what we have to this list. Add/remove as needed.
		public void SyncWith(IEnumerable<T> range, bool alwaysReconfigure) {

			int index = 0;
			foreach(var key in range) {
				
				if (index < _elements.Count) {
					bool doReconfigure = alwaysReconfigure;

					// Keys are compared with Equals, so only a changed key or alwaysReconfigure
					// reruns the callback on the existing element.
					if (!_keys[index].Equals(key)) {
						_keys[index] = key;
						doReconfigure = true;
					}

					if(doReconfigure && _configureElement != null) {
						_configureElement(key, _elements[index], index);
					}

					_elements[index].SetActive(true);
				} else {
					Add(key);
				}
				index++;
			}

			// Remove Extra's
			for (int i = _elements.Count - 1; i >= index; i--) {
				RemoveAt(i);
			}

		}

		public void Remove(T key) {
			int index = _keys.IndexOf(key);
			if (index == -1) {
				throw new System.ArgumentException(string.Format("PopulatedList does not contain key {0}", key));
			}

			RemoveAt(index);
		}
		
		private void RemoveAt(int index) {
			// Disable the element
			_elements[index].SetActive(false);

			// Clean up inactives as necessary
			if (_inactiveElements.Count >= _maxInactive) {
				GameObject.Destroy(_elements[index]);
			} else {
				_inactiveElements.Push(_elements[index]);
			}

			// Clean up bookkeeping
			_keys.RemoveAt(index);
			_elements.RemoveAt(index);
		}

		public T GetKey(int index) {
			return _keys[index];
		}
	}
}
