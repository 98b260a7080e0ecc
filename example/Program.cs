/*
 * Fetches one URL and stores its text as a new Page row in a SQLite file, then reads that row back
 * and prints it. A third argument switches the fetch from GET to POST and is sent as the form
 * data. The SQLite factory must be registered before DbHelper is built, and the table must exist
 * before it is counted or written.
 */
using System;
using System.Data.Common;
using System.Text;
using Sonic.DbHelper;
using Sonic.PickHttp;

namespace Example
{
    /// <summary>
    /// 网页记录，对应表 Page
    /// </summary>
    public class Page
    {
        public int ID { get; set; }

        public string Url { get; set; }

        public string Body { get; set; }

        public DateTime Fetched { get; set; }
    }

    /// <summary>
    /// 示例：抓取网页并存入SQLite数据库
    /// </summary>
    public class Program
    {
        /// <summary>
        /// 用法：Example URL DBFILE [POSTDATA]
        /// </summary>
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("用法: Example URL DBFILE [POSTDATA]");
                return;
            }

            //注册数据提供程序
            DbProviderFactories.RegisterFactory("System.Data.SQLite", System.Data.SQLite.SQLiteFactory.Instance);

            DbHelper helper = new DbHelper("Data Source=" + args[1], "System.Data.SQLite");
            // With "if not exists", running again against the same file keeps the earlier rows.
            helper.ExecuteNonQuery("create table if not exists Page (ID int primary key, Url text, Body text, Fetched datetime)");

            //抓取网页，有POST数据时用POST
            PickData pick = new PickData();
            string body = args.Length > 2 ? pick.PickPostHttpData(args[0], Encoding.UTF8, args[2]) : pick.PickGetHttpData(args[0], Encoding.UTF8, "");

            Page page = new Page();
            // Convert.ToInt32 accepts whatever boxed numeric type the scalar comes back as. For
            // example, a table holding 3 rows gives the new page ID 4.
            page.ID = Convert.ToInt32(helper.ExecuteScalar("select count(*) from Page")) + 1;
            page.Url = args[0];
            page.Body = body;
            page.Fetched = DateTime.Now;
            helper.AddDataToTable(page);

            // Reading the row back by its ID shows what the database actually holds after the
            // insert.
            Page stored = helper.GetModelByID<Page>(page.ID);
            Console.WriteLine("{0} {1} {2:yyyy-MM-dd HH:mm:ss}", stored.ID, stored.Url, stored.Fetched);
            Console.WriteLine(stored.Body);
        }
    }
}
