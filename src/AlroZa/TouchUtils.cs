/*
 * Tells whether the pointer is over a UI element, by an EventSystem raycast at the pointer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AlroZa {
		public class TouchUtils {
				public static bool IsPointerOverUIObject() {
						var eventData = new PointerEventData(EventSystem.current);
						eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
						var results = new List<RaycastResult>();
						EventSystem.current.RaycastAll(eventData, results);
						return results.Count > 0;
				}
		}
}
