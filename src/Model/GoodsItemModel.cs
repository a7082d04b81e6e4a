/*
 * A goods entry pairs a GoodsType with an int array infos; GoodsList wraps GoodsModel offers.
 */
using System;
using Model.ExcelDataModels;

namespace Model {
	[Serializable]
	public class GoodsItemModel {
		public enum GoodsType {
			Soldiers,
			Coins,
			Grids,
			NoAds,
		}

		public GoodsType goodsType;
		public int[]     infos;
	}

	[Serializable]
	public class GoodsList {
		public GoodsModel[] goods;
	}
}
