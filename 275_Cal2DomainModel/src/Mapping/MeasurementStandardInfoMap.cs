/*
 * Maps the MeasurementStandardInfo entity onto the MeasurementStandardInfo table for Entity
 * Framework, with every listed property bound to a column of the same name. The only column rules
 * set are on the key, which is required and limited to 50 characters. Lengths and nullability of
 * the other columns come from conventions or from the entity itself.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using System.ComponentModel.DataAnnotations.Schema;

namespace Cal2.DomainModel.Mapping
{
    public class MeasurementStandardInfoMap : EntityTypeConfiguration<MeasurementStandardInfo>
    {
        /// <summary>
        /// The key is a string of at most 50 characters, and Entity Framework does not generate
        /// string keys by convention, so each ID must be assigned before the entity is saved.
        /// </summary>
        public MeasurementStandardInfoMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Properties
            this.Property(t => t.ID)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("MeasurementStandardInfo");
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.EnName).HasColumnName("EnName");
            this.Property(t => t.UUTClassID).HasColumnName("UUTClassID");
            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
            this.Property(t => t.CertNo).HasColumnName("CertNo");
            this.Property(t => t.CertNoP).HasColumnName("CertNoP");
            this.Property(t => t.Range).HasColumnName("Range");
            this.Property(t => t.Accuracy).HasColumnName("Accuracy");
            // DueDate, CertNo and IssueDate each have a P-suffixed twin mapped to its own column,
            // and the map sets no link between the members of a pair.
            this.Property(t => t.DueDate).HasColumnName("DueDate");
            this.Property(t => t.DueDateP).HasColumnName("DueDateP");
            this.Property(t => t.AssessUnit).HasColumnName("AssessUnit");
            this.Property(t => t.BeAssessUnit).HasColumnName("BeAssessUnit");
            this.Property(t => t.ApprovalAuthority).HasColumnName("ApprovalAuthority");
            this.Property(t => t.MaintainDepartment).HasColumnName("MaintainDepartment");
            this.Property(t => t.IssueDate).HasColumnName("IssueDate");
            this.Property(t => t.IssueDateP).HasColumnName("IssueDateP");
            this.Property(t => t.SN).HasColumnName("SN");
            this.Property(t => t.State).HasColumnName("State");
            this.Property(t => t.PersonInCharge).HasColumnName("PersonInCharge");
            this.Property(t => t.ProfessionalField).HasColumnName("ProfessionalField");
            this.Property(t => t.Operator).HasColumnName("Operator");
            this.Property(t => t.Remark).HasColumnName("Remark");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
        }
    }
}
