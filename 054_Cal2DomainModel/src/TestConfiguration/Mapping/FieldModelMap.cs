/*
 * Configures how Entity Framework 6 maps FieldModel, using the fluent API applied when the model
 * is built. ID is the primary key, four string properties get required and length limits, and each
 * property is bound to a same-named column of the FieldModels table.
 */
namespace Cal2.DomainModel.TestConfiguration.Mapping
{
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Cal2.DomainModel.TestConfiguration.FieldModelConfig;

    public class FieldModelMap : EntityTypeConfiguration<FieldModel>
    {
        public FieldModelMap()
        {
            // Primary Key
            this.HasKey(t => t.ID);

            // Properties
            this.Property(t => t.ID)
                .IsRequired()
                .HasMaxLength(50);

            // IsRequired makes Name non-nullable in the model, so a null Name fails validation.
            // HasMaxLength(100) caps its length at 100 characters.
            this.Property(t => t.Name)
                .IsRequired()
                .HasMaxLength(100);

            this.Property(t => t.ResxName)
                .IsRequired()
                .HasMaxLength(100);

            // Operator shares ID's limit of 50 characters, not the 100 allowed for Name and
            // ResxName.
            this.Property(t => t.Operator)
                .IsRequired()
                .HasMaxLength(50);

            // Table & Column Mappings
            this.ToTable("[FieldModels]");
            this.Property(t => t.ID).HasColumnName("ID");
            this.Property(t => t.Name).HasColumnName("Name");
            // Description, ModelTypeID, FieldModelConfigData, IsCustom and both dates are given
            // only a column name. Their nullability and size therefore come from the property
            // types and EF conventions.
            this.Property(t => t.Description).HasColumnName("Description");
            this.Property(t => t.ModelTypeID).HasColumnName("ModelTypeID");
            this.Property(t => t.FieldModelConfigData).HasColumnName("FieldModelConfigData");
            this.Property(t => t.IsCustom).HasColumnName("IsCustom");
            this.Property(t => t.ResxName).HasColumnName("ResxName");
            this.Property(t => t.CreateDate).HasColumnName("CreateDate");
            this.Property(t => t.UpdateDate).HasColumnName("UpdateDate");
            this.Property(t => t.Operator).HasColumnName("Operator");
        }
    }
}
