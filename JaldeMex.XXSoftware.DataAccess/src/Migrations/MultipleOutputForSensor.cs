/*
 * Replaces the single output signal type per sensor with a many-to-many link through a new join
 * table, and drops OutputUnit from OutputSignalTypes; Down undoes these steps in reverse order.
 */
namespace JaldeMex.XXSoftware.DataAccess.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class MultipleOutputForSensor : DbMigration
    {
        public override void Up()
        {
            // The foreign key and index on OutputType_Id are removed first, since SQL Server will
            // not drop a column that a constraint or index still references.
            DropForeignKey("dbo.Sensors", "OutputType_Id", "dbo.OutputSignalTypes");
            DropIndex("dbo.Sensors", new[] { "OutputType_Id" });
            // The composite key allows each sensor and type pairing once; cascade delete removes a
            // link when either side is deleted.
            CreateTable(
                "dbo.SensorOutputSignalTypes",
                c => new
                    {
                        Sensor_Reference = c.String(nullable: false, maxLength: 128),
                        OutputSignalType_Id = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.Sensor_Reference, t.OutputSignalType_Id })
                .ForeignKey("dbo.Sensors", t => t.Sensor_Reference, cascadeDelete: true)
                .ForeignKey("dbo.OutputSignalTypes", t => t.OutputSignalType_Id, cascadeDelete: true)
                .Index(t => t.Sensor_Reference)
                .Index(t => t.OutputSignalType_Id);
            
            // Dropping this discards each sensor's stored type; Up copies none of it into the join
            // table.
            DropColumn("dbo.Sensors", "OutputType_Id");
            DropColumn("dbo.OutputSignalTypes", "OutputUnit");
        }
        
        public override void Down()
        {
            AddColumn("dbo.OutputSignalTypes", "OutputUnit", c => c.String());
            AddColumn("dbo.Sensors", "OutputType_Id", c => c.Int(nullable: false));
            DropForeignKey("dbo.SensorOutputSignalTypes", "OutputSignalType_Id", "dbo.OutputSignalTypes");
            DropForeignKey("dbo.SensorOutputSignalTypes", "Sensor_Reference", "dbo.Sensors");
            DropIndex("dbo.SensorOutputSignalTypes", new[] { "OutputSignalType_Id" });
            DropIndex("dbo.SensorOutputSignalTypes", new[] { "Sensor_Reference" });
            DropTable("dbo.SensorOutputSignalTypes");
            CreateIndex("dbo.Sensors", "OutputType_Id");
            AddForeignKey("dbo.Sensors", "OutputType_Id", "dbo.OutputSignalTypes", "Id", cascadeDelete: true);
        }
    }
}
