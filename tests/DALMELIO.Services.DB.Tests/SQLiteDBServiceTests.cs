using System;
using System.Data;
using System.IO;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.DB;
using Xunit;

namespace DALMELIO.Services.DB.Tests
{
    /// <summary>
    /// The service keeps its connections in one process-wide dictionary, so these tests share one
    /// class (xunit runs it serially) and each uses its own temp database file.
    /// </summary>
    public class SQLiteDBServiceTests : IDisposable
    {
        private readonly string _db = Path.Combine(Path.GetTempPath(), "dbservice_" + Guid.NewGuid().ToString("N") + ".db");

        public SQLiteDBServiceTests()
        {
            // The program loads its translations at start (SystemSettingManager); log lines use them.
            TranslateHelper.Initialize("English", new[] { "English" });
            Assert.True(SQLiteDBService.OpenConnection(_db));
            // A table shaped like the acquisition tables the database manager creates.
            Assert.True(SQLiteDBService.CreateTable(_db, "CREATE TABLE Acq_1(Id INTEGER PRIMARY KEY NOT NULL,Col1 TEXT,CreateTime INTEGER  NOT NULL);"));
        }

        public void Dispose()
        {
            SQLiteDBService.CloseConnection(_db);
            File.Delete(_db);
        }

        private void InsertRows(int count)
        {
            for (int i = 1; i <= count; i++)
            {
                Assert.True(SQLiteDBService.Insert(_db, "INSERT INTO Acq_1(Col1,CreateTime) VALUES(@v,@t)",
                    new SQLiteParameterWrapper("@v", "r" + i), new SQLiteParameterWrapper("@t", i)));
            }
        }

        [Fact]
        public void CreatesTableWritesAndQueriesRowsThatOutliveTheConnection()
        {
            Assert.True(File.Exists(_db));
            Assert.True(SQLiteDBService.CheckTableExists(_db, "Acq_1"));
            InsertRows(3);
            Assert.True(SQLiteDBService.Insert(_db, "INSERT INTO Acq_1(Col1,CreateTime) VALUES(@v,@t)",
                new SQLiteParameterWrapper("@v", null), new SQLiteParameterWrapper("@t", 4)));
            Assert.True(SQLiteDBService.Update(_db, "UPDATE Acq_1 SET Col1=@v WHERE CreateTime=@t",
                new SQLiteParameterWrapper("@v", "x"), new SQLiteParameterWrapper("@t", 2)));
            Assert.True(SQLiteDBService.Delete(_db, "DELETE FROM Acq_1 WHERE CreateTime=@t", new SQLiteParameterWrapper("@t", 3)));

            SQLiteDBService.CloseConnection(_db);
            Assert.True(SQLiteDBService.OpenConnection(_db));
            DataTable rows = SQLiteDBService.Select(_db, "SELECT Col1 FROM Acq_1 WHERE CreateTime<=@t ORDER BY Id",
                new SQLiteParameterWrapper("@t", 4)).Tables[0];

            Assert.Equal(new object[] { "r1", "x", DBNull.Value }, new[] { rows.Rows[0][0], rows.Rows[1][0], rows.Rows[2][0] });
            Assert.Equal(3, SQLiteDBService.GetRowCount(_db, "Acq_1"));
            Assert.Equal(3L, SQLiteDBService.SelectScalar(_db, "SELECT COUNT(*) FROM Acq_1"));
            Assert.Contains("Acq_1", SQLiteDBService.GetDatabaseTableNames(_db));
        }

        [Fact]
        public void TrimRemovesTheOldestRowsOnlyPastTheLimit()
        {
            InsertRows(5);
            Assert.False(SQLiteDBService.TrimTableIfOverLimit(_db, "Acq_1", 5, 2));
            Assert.False(SQLiteDBService.TrimTableIfOverLimit(_db, "Acq_1", 4, 5));
            Assert.True(SQLiteDBService.TrimTableIfOverLimit(_db, "Acq_1", 4, 2));

            DataTable rows = SQLiteDBService.Select(_db, "SELECT CreateTime FROM Acq_1 ORDER BY Id").Tables[0];
            Assert.Equal(3, rows.Rows.Count);
            Assert.Equal(3L, rows.Rows[0][0]);
        }

        [Fact]
        public void PagedSelectSkipsEarlierPages()
        {
            InsertRows(5);
            DataTable page = SQLiteDBService.SelectPaged(_db, 2, 2, "SELECT CreateTime FROM Acq_1 WHERE CreateTime>@t ORDER BY Id",
                new SQLiteParameterWrapper("@t", 1)).Tables[0];
            Assert.Equal(new object[] { 4L, 5L }, new[] { page.Rows[0][0], page.Rows[1][0] });
        }

        [Fact]
        public void CopyAndDropFollowTheSourceTable()
        {
            InsertRows(2);
            Assert.False(SQLiteDBService.CopyTableWithoutDatas(_db, "Acq_2", "Missing"));
            Assert.True(SQLiteDBService.CopyTableWithoutDatas(_db, "Acq_2", "Acq_1"));
            Assert.Equal(0, SQLiteDBService.GetRowCount(_db, "Acq_2"));

            Assert.True(SQLiteDBService.DropTable(_db, "Acq_2"));
            Assert.False(SQLiteDBService.DropTable(_db, "Acq_2"));
            Assert.False(SQLiteDBService.CheckTableExists(_db, "Acq_2"));
        }

        [Fact]
        public void FailuresComeBackAsErrorValues()
        {
            Assert.False(SQLiteDBService.Insert(_db, "INSERT INTO Nowhere VALUES(1)"));
            Assert.Null(SQLiteDBService.Select(_db, "SELECT * FROM Nowhere"));
            Assert.Throws<System.Data.SQLite.SQLiteException>(() => SQLiteDBService.GetRowCount(_db, "Nowhere"));

            string unopened = _db + ".other";
            Assert.False(SQLiteDBService.CreateTable(unopened, "CREATE TABLE T(a)"));
            Assert.Null(SQLiteDBService.Select(unopened, "SELECT 1"));
            Assert.Equal(0, SQLiteDBService.GetRowCount(unopened, "Acq_1"));
            Assert.False(SQLiteDBService.CloseConnection(unopened));
            Assert.False(File.Exists(unopened));
        }
    }
}
