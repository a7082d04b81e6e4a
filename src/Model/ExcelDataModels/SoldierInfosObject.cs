/*
 * Table row of one soldier's stats at one level, mapped column by column through
 * AttributeColumnNum. The numbers 1 to 10 follow the order of the fields, so adding a column in
 * the middle means renumbering every later attribute.
 */
using Template.TemplateData;
using UnityEngine;

namespace Model.ExcelDataModels {
	public class SoldierInfosObject : TemplateObject {
		//等级
		[AttributeColumnNum(1)] public int   level;
		//攻击力
		[AttributeColumnNum(2)] public float attackPower;
		//血量
		[AttributeColumnNum(3)] public float health;
		//攻击范围 格子数
		[AttributeColumnNum(4)] public float attackDistance;
		//攻击范围
		[AttributeColumnNum(5)] public float attackRange;
		//速度
		[AttributeColumnNum(6)] public float moveVelocity;
		//缩放
		[AttributeColumnNum(7)] public float scaleValue;
		//拥抱后的金币
		[AttributeColumnNum(8)] public int   rewardCoins;
		//关联到squad表中的id
		[AttributeColumnNum(9)] public int   soldierId;
		//单次攻击恢复时间
		[AttributeColumnNum(10)] public float attackRecoverTime;
	}
}
