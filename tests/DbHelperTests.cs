/*
 * Tests DbHelper and DbBase against SQLite, using a temporary file for each test instance. The
 * tests cover raw SQL execution, model mapping for insert, update, lookup and delete,
 * transactions, a reflected call on the connection, provider checks and empty-SQL checks. xUnit
 * builds a new DbHelperTests for every fact, so each test starts with its own empty Item table.
 * Item and Tag map to tables of the same name, and their properties map to columns. Lookups by ID
 * use the ID property.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Sonic.DbHelper;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// 测试用数据模型，对应表 Item
    /// </summary>
    public class Item
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public DateTime Made { get; set; }
    }

    /// <summary>
    /// 测试用数据模型，对应表 Tag（方括号分支不转换DateTime，故不含时间）
    /// </summary>
    public class Tag
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// DbHelper 与 DbBase 的测试，SQLite 使用临时文件
    /// </summary>
    public class DbHelperTests
    {
        private const string Provider = "System.Data.SQLite";

        private readonly DbHelper helper;

        public DbHelperTests()
        {
            // This runs once per instance. RegisterFactory replaces an entry that already has the
            // same name, so repeating the call is harmless.
            DbProviderFactories.RegisterFactory(Provider, System.Data.SQLite.SQLiteFactory.Instance);
            // Every instance gets a separate file, so rows written by one test never show up in
            // another.
            helper = new DbHelper("Data Source=" + Path.GetTempFileName(), Provider);
            helper.ExecuteNonQuery("create table Item (ID int primary key, Name text, Made datetime)");
        }

        private static void AssertSame(Item expected, Item actual)
        {
            Assert.Equal(expected.ID, actual.ID);
            Assert.Equal(expected.Name, actual.Name);
            // The times must match exactly, which is why the test times use whole seconds.
            Assert.Equal(expected.Made, actual.Made);
        }

        [Fact]
        public void ExecuteMethodsRunSql()
        {
            // This DbBase has only a provider name and no connection string. It is used here only
            // to build provider-specific parameters.
            DbBase db = new DbBase(Provider);
            IDataParameter[] pars = { db.CreateParameter("@ID", 1), db.CreateParameter("@Name", "a") };

            Assert.Equal(1, helper.ExecuteNonQuery("insert into Item (ID, Name) values (@ID, @Name)", pars));
            // A single multi-row VALUES statement reports 2 affected rows.
            Assert.Equal(2, helper.ExecuteNonQuery("insert into Item (ID, Name) values (2, 'b'), (3, 'c')"));

            // SQLite returns count(*) as a 64-bit integer, so the expected value must be 3L.
            // Comparing against int 3 would fail on type.
            Assert.Equal(3L, helper.ExecuteScalar("select count(*) from Item"));
            DataTable table = helper.ReaderToTable(helper.ExecuteReader("select ID, Name from Item order by ID"));
            // The "order by ID" clause makes the name sequence a, b, c deterministic.
            Assert.Equal(new object[] { "a", "b", "c" }, table.Rows.Cast<DataRow>().Select(r => r["Name"]));
            Assert.Equal(3, helper.ExecuteDataSet("select * from Item").Tables[0].Rows.Count);
        }

        [Fact]
        public void ModelsAreAddedUpdatedAndDeleted()
        {
            Item item = new Item();
            item.ID = 1;
            item.Name = "第一条";
            item.Made = new DateTime(2026, 12, 10, 8, 30, 15);
            Assert.True(helper.AddDataToTable(item));
            AssertSame(item, helper.GetModelByID<Item>(1));

            item.Name = "改过";
            item.Made = item.Made.AddDays(1);
            // The first argument names the key column that picks the row to update.
            Assert.True(helper.UpdateData("ID", item));
            // The lookup goes by the new Name value, which proves the update reached the stored
            // row.
            AssertSame(item, helper.GetModelByField<Item>("Name", "改过"));

            Assert.True(helper.DataIsExist("Item", "ID", 1));
            Assert.True(helper.DelData("Item", "ID", 1));
            Assert.False(helper.DataIsExist("Item", "ID", 1));

            //空值存为NULL并读回，主键不写入SET
            item.Name = null;
            // Parameters follow property order ID, Name, Made, so index 1 is Name, and its null
            // becomes DBNull.Value.
            Assert.Equal(DBNull.Value, helper.ModelToDbParameters(item)[1].Value);
            // DelData freed ID 1 above, so inserting the same key again succeeds.
            Assert.True(helper.AddDataToTable(item));
            Assert.Null(helper.GetModelByID<Item>(1).Name);
            string fields;
            helper.ModelToSql(item, "ID", out fields);
            // The key column is left out of the SET list. Names are quoted with backticks for this
            // provider, and each parameter is @ plus the property name.
            Assert.Equal("`Name`=@Name,`Made`=@Made", fields);
        }

        [Fact]
        public void TransactionCommitsAllOrNothing()
        {
            DbBase db = new DbBase(Provider);

            Assert.True(helper.Transaction(new[] { db.CreateCommand("insert into Item (ID) values (1)"), db.CreateCommand("insert into Item (ID) values (2)") }));
            // The second command fails on a missing table, so the whole batch rolls back and row 3
            // is not kept. A null command list gives false instead of throwing.
            Assert.False(helper.Transaction(new[] { db.CreateCommand("insert into Item (ID) values (3)"), db.CreateCommand("insert into Missing (ID) values (4)") }));
            Assert.False(helper.Transaction(null));

            // A count of 2 confirms that the failed batch left nothing behind.
            Assert.Equal(2L, helper.ExecuteScalar("select count(*) from Item"));
        }

        [Fact]
        public void RunMethodCallsConnection()
        {
            // The type array picks the GetSchema(string) overload on the connection, and the
            // object array supplies its argument.
            DataTable tables = (DataTable)helper.RunMethod("GetSchema", new[] { typeof(string) }, new object[] { "Tables" });

            Assert.Contains(tables.Rows.Cast<DataRow>(), r => (string)r["TABLE_NAME"] == "Item");
        }

        [Fact]
        public void DbBaseNeedsProvider()
        {
            // The constructor has already registered the provider, so it appears in the factory
            // list.
            Assert.Contains(DbBase.GetProviderFactoryClasses().Rows.Cast<DataRow>(), r => (string)r["InvariantName"] == Provider);
            // A DbBase built without a provider name throws when it first has to create something.
            Assert.Throws<ArgumentException>(() => new DbBase().CreateCommand("select 1"));
        }

        [Fact]
        public void EmptySqlIsRefused()
        {
            // An empty string is refused with ArgumentNullException, the same exception as a null
            // string.
            Assert.Throws<ArgumentNullException>(() => helper.ExecuteNonQuery(""));
            Assert.Throws<ArgumentNullException>(() => helper.ExecuteScalar(""));
            Assert.Throws<ArgumentNullException>(() => helper.ExecuteReader(""));
            Assert.Throws<ArgumentNullException>(() => helper.ExecuteDataSet(""));
        }

        [Fact]
        public void OtherProvidersQuoteWithBrackets()
        {
            // The SQLite factory is registered under another name so DbHelper takes its non-SQLite
            // branch. SQLite also accepts [name] quoting, so that branch can run here.
            DbProviderFactories.RegisterFactory("Bracket.Provider", System.Data.SQLite.SQLiteFactory.Instance);
            DbHelper bracket = new DbHelper("Data Source=" + Path.GetTempFileName(), "Bracket.Provider");
            bracket.ExecuteNonQuery("create table Tag (ID int primary key, Name text)");

            Tag tag = new Tag();
            tag.ID = 7;
            tag.Name = "标签";
            Assert.True(bracket.AddDataToTable(tag));
            Assert.Equal("标签", bracket.GetModelByID<Tag>(7).Name);
        }
    }
}
