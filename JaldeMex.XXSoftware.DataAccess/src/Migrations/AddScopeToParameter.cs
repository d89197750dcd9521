/*
 * Adds a required integer Scope column to the Parameters table on upgrade and drops it again on
 * rollback.
 */
namespace JaldeMex.XXSoftware.DataAccess.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class AddScopeToParameter : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Parameters", "Scope", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Parameters", "Scope");
        }
    }
}
