/*
 * Maps the NotPassCauseOfCalibrationItem entity to the NotPassCauseOfTestItem table for Entity
 * Framework. It is keyed on ID and sets required and length-limited columns.
 */
using System.Data.Entity.ModelConfiguration;

namespace Cal2.DomainModel.Mapping
{
	public class NotPassCauseOfCalibrationItemMap : EntityTypeConfiguration<Cal2.DomainModel.TestConfiguration.NotPassCauseOfCalibrationItem>
	{
		public NotPassCauseOfCalibrationItemMap()
		{
			// ID is both the primary key and a required string of at most 50 characters.
			this.HasKey(t => t.ID);

			// Properties
			this.Property(t => t.ID)
				.IsRequired()
				.HasMaxLength(50);

			this.Property(t => t.ItemCode)
				.IsRequired()
				.HasMaxLength(50);

			// The class and type IDs are required and have no length limit.
			this.Property(t => t.UUTClassID)
				.IsRequired();

			this.Property(t => t.UUTTypeID)
				.IsRequired();

			// Content allows 500 characters and Operator 50, and neither is marked required.
			this.Property(t => t.Content)
				.HasMaxLength(500);

			this.Property(t => t.Operator)
				.HasMaxLength(50);

			// Table & Column Mappings
			this.ToTable("NotPassCauseOfTestItem");
			this.Property(t => t.ID).HasColumnName("ID");
			this.Property(t => t.UUTClassID).HasColumnName("UUTClassID");
			this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
			this.Property(t => t.ItemCode).HasColumnName("ItemCode");
			this.Property(t => t.Content).HasColumnName("Content");
			// The two dates get column names only, so their nullability follows the entity's
			// property types.
			this.Property(t => t.CreateDate).HasColumnName("CreateDate");
			this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
			this.Property(t => t.Operator).HasColumnName("Operator");
		}
	}
}
