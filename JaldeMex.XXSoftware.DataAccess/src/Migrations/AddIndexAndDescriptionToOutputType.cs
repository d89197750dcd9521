/*
 * Adds a required integer Index column and an optional text Description column to the
 * OutputSignalTypes table, and removes both again on rollback.
 */
namespace JaldeMex.XXSoftware.DataAccess.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddIndexAndDescriptionToOutputType : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.OutputSignalTypes", "Index", c => c.Int(nullable: false));
            AddColumn("dbo.OutputSignalTypes", "Description", c => c.String());
        }
        
        public override void Down()
        {
            // Columns are dropped in reverse order of creation.
            DropColumn("dbo.OutputSignalTypes", "Description");
            DropColumn("dbo.OutputSignalTypes", "Index");
        }
    }
}
