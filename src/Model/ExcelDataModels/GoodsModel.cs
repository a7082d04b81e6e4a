/*
 * Shop offer: a float price, how it is paid, and the goods items it grants.
 */
using Model;
using Model.ExcelDataModels;

namespace Model.ExcelDataModels {
	[System.Serializable]
	public class GoodsModel {
		public enum CostType {
			Money,
			Coins,
			Free,
		}
		
		public float         price;
		public CostType      costType;
		public GoodsItemModel[] goodsModels;
	}
}
