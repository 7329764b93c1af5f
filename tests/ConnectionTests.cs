using System.Data;
using Xunit;

namespace App.DataAccess.Tests
{
    public class ConnectionTests : TempDatabases
    {
        [Fact]
        public void KeepsConnectionDefinitions()
        {
            using (AppDBs app = new AppDBs())
            {
                Assert.True(app.InsertTDefConn(0, "Sales", "Data Source=a"));
                Assert.True(app.InsertTDefConn(1, "Shop's", "Data Source=b"));
                Assert.True(app.UpdateTDefConn(1, "Shop", "Data Source=c"));
            }
            using (AppDBs app = new AppDBs())
            {
                DataRow row = app.GetTDefConn(1).Tables["TDefConn"].Rows[0];
                Assert.Equal("Shop", row["FDBName"]);
                Assert.Equal("Data Source=c", row["FConnString"]);
                Assert.Equal("Sales", app.GetTDefConn(0).Tables["TDefConn"].Rows[0]["FDBName"]);
                Assert.Equal(row["FDBID"].ToString(), app.GetFDBID(1));
                Assert.Null(app.GetFDBID(2));
            }
        }
    }
}
