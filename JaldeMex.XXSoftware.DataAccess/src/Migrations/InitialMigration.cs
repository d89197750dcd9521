/*
 * Defines the initial database schema for sensors and their lookup data as an Entity Framework
 * migration. The other half of this partial class supplies the migration's Id and reads its model
 * snapshot from the "Target" resource. Up creates eight tables: five lookup tables, the Sensors
 * table that references them, a Parameters table, and the SensorParameters link table. Down
 * removes the same objects in reverse dependency order: foreign keys first, then indexes, then
 * tables.
 */
namespace JaldeMex.XXSoftware.DataAccess.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InitialMigration : DbMigration
    {
        /// <summary>
        /// Builds the full schema from nothing. Every table uses identity integer keys except
        /// Sensors, which is keyed by its string Reference, and SensorParameters, which uses a
        /// composite key.
        /// </summary>
        public override void Up()
        {
            // MinimumSensingDistance and MaximumSensingDistance are free-text columns here. They
            // are separate from the numeric SensingDistances table that Sensors points to.
            CreateTable(
                "dbo.Designs",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        MinimumSensingDistance = c.String(),
                        MaximumSensingDistance = c.String(),
                        SupplyVoltage = c.String(),
                        NeedsSynchronisation = c.Boolean(nullable: false),
                        WithoutVibrations = c.Boolean(nullable: false),
                        Immunity = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            // Every sensor must point to one row in each of the five lookup tables, because all
            // five foreign key columns are non-nullable. Each foreign key cascades, so deleting a
            // Design, for example, deletes its sensors. That in turn deletes their
            // SensorParameters rows. The Reference key is capped at 128 characters so it can serve
            // as an indexed key. SensorParameters.Sensor_Reference uses the same length so the two
            // columns match.
            CreateTable(
                "dbo.Sensors",
                c => new
                    {
                        Reference = c.String(nullable: false, maxLength: 128),
                        Description = c.String(),
                        ExtendedDescription = c.String(),
                        Width = c.String(),
                        Height = c.String(),
                        Length = c.String(),
                        PictureFileName = c.String(),
                        ThumbnailFileName = c.String(),
                        Weight = c.Int(nullable: false),
                        Price = c.Int(nullable: false),
                        Design_Id = c.Int(nullable: false),
                        Diameter_Id = c.Int(nullable: false),
                        Material_Id = c.Int(nullable: false),
                        SensingDistance_Id = c.Int(nullable: false),
                        OutputType_Id = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Reference)
                .ForeignKey("dbo.Designs", t => t.Design_Id, cascadeDelete: true)
                .ForeignKey("dbo.Diameters", t => t.Diameter_Id, cascadeDelete: true)
                .ForeignKey("dbo.Materials", t => t.Material_Id, cascadeDelete: true)
                .ForeignKey("dbo.OutputSignalTypes", t => t.OutputType_Id, cascadeDelete: true)
                .ForeignKey("dbo.SensingDistances", t => t.SensingDistance_Id, cascadeDelete: true)
                .Index(t => t.Design_Id)
                .Index(t => t.Diameter_Id)
                .Index(t => t.Material_Id)
                .Index(t => t.SensingDistance_Id)
                .Index(t => t.OutputType_Id);
            
            // AThreadDiameter and BThreadDiameter are required integers. The three text columns
            // are nullable.
            CreateTable(
                "dbo.Diameters",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        AThreadDiameter = c.Int(nullable: false),
                        BThreadDiameter = c.Int(nullable: false),
                        DisplayName = c.String(),
                        ShortDescription = c.String(),
                        Description = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Materials",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        DisplayName = c.String(),
                        ShortDescription = c.String(),
                        Description = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Reference is required here but is not a key, and no unique index is declared on it.
            // Voh and Vol are the only floating-point columns in the schema.
            CreateTable(
                "dbo.OutputSignalTypes",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        DisplayName = c.String(),
                        Reference = c.String(nullable: false, maxLength: 128),
                        ShortDescription = c.String(),
                        Voh = c.Double(nullable: false),
                        Vol = c.Double(nullable: false),
                        AverageCurrent = c.Int(nullable: false),
                        PeakCurrent = c.Int(nullable: false),
                        VoltageDrop = c.Int(nullable: false),
                        Protections = c.String(),
                        Polarity = c.String(),
                        Description = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // MinValue is required, while MaxValue, FixedValue and DefaultValue are nullable, so a
            // parameter can have only a lower bound. MeasurementUnitId is a plain required
            // integer: this migration declares no foreign key or index for it.
            CreateTable(
                "dbo.Parameters",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        ShortDescription = c.String(),
                        MinValue = c.Int(nullable: false),
                        MaxValue = c.Int(),
                        FixedValue = c.Int(),
                        DefaultValue = c.Int(),
                        DisplayName = c.String(),
                        ValueType = c.String(),
                        Description = c.String(),
                        AlwaysVisible = c.Boolean(nullable: false),
                        IsApplicable = c.Boolean(nullable: false),
                        IsDisplayable = c.Boolean(nullable: false),
                        MeasurementUnitId = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.SensingDistances",
                c => new
                    {
                        Id = c.Int(nullable: false, identity: true),
                        Minimum = c.Int(nullable: false),
                        Maximum = c.Int(nullable: false),
                        Description = c.String(),
                    })
                .PrimaryKey(t => t.Id);
            
            // Holds the many-to-many link between sensors and parameters. The composite primary
            // key allows each sensor–parameter pair only once. Both foreign keys cascade, so
            // removing either side removes the link rows.
            CreateTable(
                "dbo.SensorParameters",
                c => new
                    {
                        Sensor_Reference = c.String(nullable: false, maxLength: 128),
                        Parameter_Id = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.Sensor_Reference, t.Parameter_Id })
                .ForeignKey("dbo.Sensors", t => t.Sensor_Reference, cascadeDelete: true)
                .ForeignKey("dbo.Parameters", t => t.Parameter_Id, cascadeDelete: true)
                .Index(t => t.Sensor_Reference)
                .Index(t => t.Parameter_Id);
            
        }
        
        /// <summary>
        /// Reverses Up. The statements are ordered so that no dropped object is still referenced by
        /// another when it goes.
        /// </summary>
        public override void Down()
        {
            // Foreign keys are dropped before any table, because SQL Server refuses to drop a
            // table that a constraint still references. Once they are gone, the order of the later
            // DropTable calls no longer depends on the relationships.
            DropForeignKey("dbo.Sensors", "SensingDistance_Id", "dbo.SensingDistances");
            DropForeignKey("dbo.SensorParameters", "Parameter_Id", "dbo.Parameters");
            DropForeignKey("dbo.SensorParameters", "Sensor_Reference", "dbo.Sensors");
            DropForeignKey("dbo.Sensors", "OutputType_Id", "dbo.OutputSignalTypes");
            DropForeignKey("dbo.Sensors", "Material_Id", "dbo.Materials");
            DropForeignKey("dbo.Sensors", "Diameter_Id", "dbo.Diameters");
            DropForeignKey("dbo.Sensors", "Design_Id", "dbo.Designs");
            // Indexes are identified by table and column list, matching the Index calls in Up.
            // These drops cover the five Sensors indexes and the two SensorParameters indexes.
            DropIndex("dbo.SensorParameters", new[] { "Parameter_Id" });
            DropIndex("dbo.SensorParameters", new[] { "Sensor_Reference" });
            DropIndex("dbo.Sensors", new[] { "SensingDistance_Id" });
            DropIndex("dbo.Sensors", new[] { "OutputType_Id" });
            DropIndex("dbo.Sensors", new[] { "Material_Id" });
            DropIndex("dbo.Sensors", new[] { "Diameter_Id" });
            DropIndex("dbo.Sensors", new[] { "Design_Id" });
            // The link table goes first. This keeps the drop sequence in child-before-parent
            // order, even though the constraints are already removed.
            DropTable("dbo.SensorParameters");
            DropTable("dbo.SensingDistances");
            DropTable("dbo.Parameters");
            DropTable("dbo.OutputSignalTypes");
            DropTable("dbo.Materials");
            DropTable("dbo.Diameters");
            // Sensors is dropped between the lookup tables and Designs. This order is only safe
            // because its foreign keys to all five lookup tables were dropped above.
            DropTable("dbo.Sensors");
            DropTable("dbo.Designs");
        }
    }
}
