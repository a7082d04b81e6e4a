/*
 * Serializable soldier record: an id and a world position.
 */
using System;
using UnityEngine;

namespace Model {
	[Serializable]
	public class SoldierModel {
		public int     id;
		public Vector3 position;
	}
}
