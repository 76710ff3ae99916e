/*
 * Links one unit to one schedule and keeps snapshots of the unit's calibration and due dates from
 * when it was added, plus its completion status and date. CreateInstance builds a fresh detail
 * from a unit view. Clone copies all six fields. UUTScheduleDetailComparer treats two details as
 * the same when their schedule ID and unit ID both match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Cal2.Core.Interfaces;

namespace Cal2.DomainModel {
   public class UUTScheduleDetail :  ICloneable {
		public string ScheduleID {
			get;
			set;
		}
		public string UUTID {
			get;
			set;
		}

		/// <summary>
		/// 校验器校验日期快照
		/// </summary>
		public DateTime? CalDateSnap {
			get;
			set;
		}
		/// <summary>
		/// 校验器到期日期快照
		/// </summary>
		public DateTime? DueDateSnap {
			get;
			set;
		}
		/// <summary>
		/// 校验完成状态
		/// 0:未校验
		/// 1:已校验（校验完成，但不包含计算一类的操作）
		/// 2:已计算（包含计算一类的操作）
		/// </summary>
		public int? CalFinishStatus {
			get;
			set;
		}
		/// <summary>
		/// 校验完成日期
		/// </summary>
		public DateTime? CalFinishDate {
			get;
			set;
		}
		/// <summary>
		/// 通过校验器信息，创建一个校验器计划详情
		/// </summary>
		/// <param name="scheduleID"></param>
		/// <param name="uut"></param>
		/// <returns></returns>
		public static UUTScheduleDetail CreateInstance(string scheduleID, UUTView uut) {
			// uut must not be null. CalFinishDate stays null because a new detail starts at status
			// 0.
			UUTScheduleDetail detail = new UUTScheduleDetail();
			detail.UUTID = uut.UUTID;
			detail.ScheduleID = scheduleID;
		   detail.CalFinishStatus = 0;
			// The dates are copied now, so later changes to the unit's dates do not alter the
			// snapshot.
			detail.CalDateSnap = uut.CalDate;
			detail.DueDateSnap = uut.DueDate;
			return detail;
		}

		#region ICloneable 成员

		public object Clone() {
			// All fields are value types or strings, so the copy shares nothing mutable with the
			// original.
			UUTScheduleDetail clone = new UUTScheduleDetail();
			clone.UUTID = this.UUTID;
			clone.ScheduleID = this.ScheduleID;
			clone.CalFinishStatus = this.CalFinishStatus;
			clone.CalFinishDate = this.CalFinishDate;
			clone.CalDateSnap=CalDateSnap;
			clone.DueDateSnap=DueDateSnap;
			return clone;
		}

		#endregion
	}

	public class UUTScheduleDetailComparer : IEqualityComparer<UUTScheduleDetail> {

		#region IEqualityComparer<UUTScheduleDetail> 成员

      /// <param name="x"></param>
      /// <param name="y"></param>
      /// <returns></returns>
		public bool Equals(UUTScheduleDetail x, UUTScheduleDetail y) {
			if (x == null && y == null)
				return true;
			if (x == null || y == null)
				return false;
			// Status and dates are ignored. For example, two details for the same schedule and
			// unit, with statuses 0 and 2, are equal, so Distinct keeps only the first.
			return x.ScheduleID == y.ScheduleID && x.UUTID == y.UUTID;
		}

      /// <param name="obj"></param>
      /// <returns></returns>
		public int GetHashCode(UUTScheduleDetail obj) {
			// Both IDs must be non-null, or this throws. The sum wraps on overflow in the default
			// unchecked context.
			return obj.ScheduleID.GetHashCode() + obj.UUTID.GetHashCode();
		}

		#endregion
	}
}
