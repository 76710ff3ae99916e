/*
 * Configures the Entity Framework mapping of MeasuringUncertaintyView onto the
 * MeasuringUncertaintyView table, with ID as its key. ID, Name, UUTConfigurationID and Operator
 * are required and length-limited, and ResxName is limited in length but optional. Every other
 * property is only bound to a column of the same name.
 */
namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Cal2.DomainModel;


    public class MeasuringUncertaintyViewMap : EntityTypeConfiguration<MeasuringUncertaintyView>
    {
        public MeasuringUncertaintyViewMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Properties
            this.Property(t => t.ID)
                .IsRequired()
                .HasMaxLength(50);

            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(100);

            // UUTConfigurationID gets the same rule as ID: required and at most 50 characters.
            this.Property(t => t.UUTConfigurationID)
                .IsRequired()
                .HasMaxLength(50);

            // ResxName has no IsRequired, so a null value is accepted here, unlike the required
            // ResxName in FieldModelMap.
            this.Property(t => t.ResxName)
                .HasMaxLength(100);

            this.Property(t => t.Operator)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("[MeasuringUncertaintyView]");
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.Name).HasColumnName("Name");
            this.Property(t => t.ResxName).HasColumnName("ResxName");
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.UUTClassID).HasColumnName("UUTClassID");
            this.Property(t => t.UUTTypeID).HasColumnName("UUTTypeID");
            this.Property(t => t.UUTConfigurationID).HasColumnName("UUTConfigurationID");
            // The list-valued columns such as SubTypeIDList have no length limit set here, so
            // their size follows EF's string conventions.
            this.Property(t => t.SubTypeIDList).HasColumnName("SubTypeIDList");
            this.Property(t => t.UUTSubTypeText).HasColumnName("UUTSubTypeText");
            this.Property(t => t.TestSolutionIDList).HasColumnName("TestSolutionIDList");
            this.Property(t => t.ReferenceIDList).HasColumnName("ReferenceIDList");
            this.Property(t => t.MultimeterIDList).HasColumnName("MultimeterIDList");
            this.Property(t => t.IsMatchArgs).HasColumnName("IsMatchArgs");
            this.Property(t => t.IsEnable).HasColumnName("IsEnable");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.Operator).HasColumnName("Operator");
            this.Property(t => t.UUTConfigurationName).HasColumnName("UUTConfigurationName");
            this.Property(t => t.EvaluationDate).HasColumnName("EvaluationDate");
        }
    }
}
