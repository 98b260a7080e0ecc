/*
 * Runs ADO.NET commands through a provider chosen by name, and maps model objects to and from SQL
 * by reflection. DbBase turns a provider invariant name into a DbProviderFactory and builds
 * connections, commands, adapters and parameters from it. DbHelper keeps one connection made that
 * way and opens it before each command. It closes the connection afterwards, except in
 * ExecuteReader, where closing the returned reader closes it. The insert, update, delete and
 * select helpers build SQL from a model's public properties, using the class name as the default
 * table name, and read the first row back into a new model. The quote style picked in the
 * constructor decides between brackets and backticks, and whether DateTime values are sent as
 * formatted text.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Data;
using System.Reflection;

namespace Sonic.DbHelper
{
    /// <summary>
    /// 数据库访问帮助类
    /// </summary>
    public class DbHelper
    {
        //创建连接
        IDbConnection conn = null;

        //创建提供类
        DbBase db = null;

        //前缀
        private String leftQuote = null;
        //后缀
        private String rightQuote = null;

        /// <summary>
        /// 打开连接
        /// </summary>
        private void Open()
        {
            // Opens only when the connection is not already open, so a connection left open by a
            // reader that has not been closed is reused rather than opened again.
            if (conn.State != ConnectionState.Open) conn.Open();
        }
        
        /// <summary>
        /// 关闭连接
        /// </summary>
        private void Close()
        {
            // The state check skips Close on a connection that is already closed, for example one
            // closed along with a reader opened with CommandBehavior.CloseConnection.
            if (conn.State != ConnectionState.Closed) conn.Close();
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <param name="Provider">提供类</param>
        public DbHelper(String connString, String Provider)
        {
            // The provider name goes to DbBase before it is lowered, so the factory lookup sees
            // the caller's spelling and throws there if the name is not registered.
            db = new DbBase(Provider);
            // Every later command, adapter and transaction runs on this one connection. A reader
            // from ExecuteReader should therefore be closed before other calls on the same
            // instance, because most of those calls close the connection when they finish.
            conn = db.CreateConnection(connString);

            // Lowered only for the substring tests below: "System.Data.SQLite" becomes
            // "system.data.sqlite" and matches "sqlite".
            Provider = Provider.ToLower();

            if (Provider.IndexOf("sqlite") > -1 || Provider.IndexOf("mysql") > -1 || Provider.IndexOf("oracle") > -1)
            {
                // Backtick quoting is also the marker that ModelToDbParameters and ModelToSql test
                // for when they send DateTime properties as text wrapped in datetime().
                leftQuote = rightQuote = "`";
            }
            else
            {
                // Any other provider name, such as "System.Data.SqlClient", gets square brackets,
                // so a table User is written [User].
                leftQuote = "[";
                rightQuote = "]";
            }
        }


        /// <summary>
        /// 执行DataReader
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <param name="cmdType">类型</param>
        /// <param name="pars">参数</param>
        /// <returns>IDataReader</returns>
        public IDataReader ExecuteReader(string strSql,CommandType cmdType, IDbDataParameter[] pars)
        {
            //检查sql语句是否为空
            if (strSql.Length <= 0 || string.IsNullOrEmpty(strSql))
            {
                // An empty string is rejected before any command is built.
                throw new ArgumentNullException("无效的Sql语句");
            }

            try
            {
                //创建命令对象
                IDbCommand cmd = db.CreateCommand(strSql, cmdType, conn, pars);

                // The connection is opened only after the command exists, and no Close follows,
                // because the reader needs the live connection.
                Open();

                // CloseConnection ties the connection to the reader: closing the reader, as
                // ReaderToTable and DataReaderToModel do, also closes conn.
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the message; the original
                // exception type and its inner details are not passed on.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Each shorter overload fills in CommandType.Text or a null parameter array, and a null
        /// array adds no parameters to the command.
        /// </summary>
        public IDataReader ExecuteReader(string strSql, CommandType cmdType)
        {
            return ExecuteReader(strSql, cmdType, null);
        }

        public IDataReader ExecuteReader(string strSql, IDbDataParameter[] pars)
        {
            return ExecuteReader(strSql, CommandType.Text, pars);
        }

        public IDataReader ExecuteReader(string strSql)
        {
            // The null argument binds to the IDbDataParameter[] overload, because null cannot
            // convert to the CommandType enum, so the text runs as CommandType.Text with no
            // parameters.
            return ExecuteReader(strSql, null);
        }


        /// <summary>
        /// 执行DataSet
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <param name="cmdType">命令类型</param>
        /// <param name="pars">参数</param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string strSql, CommandType cmdType, IDataParameter[] pars)
        {
            //检查sql语句是否为空
            if (strSql.Length <= 0 || string.IsNullOrEmpty(strSql))
            {
                throw new ArgumentNullException("无效的Sql语句");
            }

            try
            {
                IDbCommand cmd = db.CreateCommand(strSql, cmdType, conn, pars);
                // The adapter's SelectCommand is this command, so Fill runs the SQL and adds one
                // DataTable for each result set.
                IDbDataAdapter adapter = db.CreateAdapter(cmd);
                DataSet ds = new DataSet();

                Open();

                adapter.Fill(ds);

                // The DataSet holds its rows apart from the database, so the connection can be
                // closed before the DataSet is returned.
                Close();

                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public DataSet ExecuteDataSet(String strSql, IDataParameter[] pars)
        {
            return ExecuteDataSet(strSql, CommandType.Text, pars);
        }

        public DataSet ExecuteDataSet(String strSql,CommandType cmdType)
        {
            return ExecuteDataSet(strSql, cmdType, null);
        }

        public DataSet ExecuteDataSet(String strSql)
        {
            return ExecuteDataSet(strSql, CommandType.Text, null);
        }


        /// <summary>
        /// 执行Command命令
        /// </summary>
        /// <param name="strSql">sql语句</param>
        /// <param name="cmdType">命令类型</param>
        /// <param name="pars">参数集合</param>
        /// <returns>受影响行数</returns>
        public int ExecuteNonQuery(string strSql, CommandType cmdType, IDataParameter[] pars)
        {
            //检查sql语句是否为空
            if (strSql.Length <= 0 || string.IsNullOrEmpty(strSql))
            {
                throw new ArgumentNullException("无效的Sql语句");
            }

            try
            {
                IDbCommand cmd = db.CreateCommand(strSql, cmdType, conn, pars);

                Open();

                // This is the provider's affected-row count; AddDataToTable, UpdateData and
                // DelData treat any count above zero as success.
                int count = cmd.ExecuteNonQuery();

                Close();

                return count;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public int ExecuteNonQuery(string strSql, IDataParameter[] pars)
        {
            return ExecuteNonQuery(strSql, CommandType.Text, pars);
        }

        public int ExecuteNonQuery(string strSql, CommandType cmdType)
        {
            return ExecuteNonQuery(strSql, cmdType, null);
        }

        /// <summary>
        /// The null argument binds to the array overload for the same reason as in ExecuteReader.
        /// </summary>
        public int ExecuteNonQuery(string strSql)
        {
            return ExecuteNonQuery(strSql, null);
        }


        /// <summary>
        /// 执行Scalar
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <param name="cmdType">命令类型</param>
        /// <param name="pars">参数</param>
        /// <returns>第一行第一列</returns>
        public object ExecuteScalar(string strSql, CommandType cmdType, IDataParameter[] pars)
        {
            //检查sql语句是否为空
            if (strSql.Length <= 0 || string.IsNullOrEmpty(strSql))
            {
                throw new ArgumentNullException("无效的Sql语句");
            }

            try
            {
                IDbCommand cmd = db.CreateCommand(strSql, cmdType, conn, pars);

                Open();

                // Returns the first column of the first row, or null when there are no rows;
                // DataIsExist turns a null into 0 through Convert.ToInt32.
                object o = cmd.ExecuteScalar();

                Close();

                return o;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public object ExecuteScalar(string strSql, IDataParameter[] pars)
        {
            return ExecuteScalar(strSql, CommandType.Text, pars);
        }

        public object ExecuteScalar(string strSql, CommandType cmdType)
        {
            return ExecuteScalar(strSql, cmdType, null);
        }

        public object ExecuteScalar(string strSql)
        {
            return ExecuteScalar(strSql, null);
        }


        /// <summary>
        /// DataReader转换成DataTable
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public DataTable ReaderToTable(IDataReader reader)
        {
            try
            {
                DataTable dt = new DataTable();

                // Columns take the reader's field names and CLR types, so the table matches the
                // result's schema; two fields with the same name make Columns.Add throw.
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    DataColumn dc = new DataColumn();
                    //字段名产生
                    dc.ColumnName = reader.GetName(i);
                    //字段类型产生
                    dc.DataType = reader.GetFieldType(i);

                    dt.Columns.Add(dc);
                }

                // Each row copies values by position, DBNull included; with no rows the table
                // keeps its columns and has no rows.
                while (reader.Read())
                {
                    DataRow row = dt.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        row[i] = reader[i];
                    }
                    dt.Rows.Add(row);
                }

                // Closing the reader here also closes the shared connection when the reader came
                // from ExecuteReader.
                reader.Close();

                return dt;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 执行事务操作
        /// </summary>
        /// <param name="cmds">命令数组</param>
        /// <returns>是否执行成功</returns>
        public bool Transaction(IDbCommand[] cmds)
        {
            try
            {
                // A null array returns false without touching the connection, while an empty array
                // commits an empty transaction and returns true.
                if (cmds == null) return false;

                bool Result = false;

                Open();

                // The transaction begins after Open because BeginTransaction needs an open
                // connection.
                IDbTransaction transaction = conn.BeginTransaction();

                foreach (IDbCommand item in cmds)
                {
                    // Each command is given the transaction before any command runs; the commands
                    // come from the caller, for example from DbBase.CreateCommand with no
                    // connection.
                    item.Transaction = transaction;

                }
                try
                {
                    foreach (var item in cmds)
                    {
                        //如果cmd对象的connection属性为null,给它赋值conn对象引用
                        if (item.Connection == null)
                        {
                            // A command with no connection is attached to conn; a command already
                            // bound to another connection keeps that connection.
                            item.Connection = conn;
                        }
                        //执行任务
                        item.ExecuteNonQuery();
                    }
                    //提交
                    transaction.Commit();
                    Result = true;

                }
                catch
                {

                    // A failure in any command or in Commit rolls back the work done so far and
                    // returns false instead of throwing.
                    transaction.Rollback();

                    Result = false;

                }
                finally
                {
                    // The finally block runs on both paths, so the connection is closed whether
                    // the batch committed or rolled back.
                    Close();
                }
                return Result;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// 数据转换成对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="datareader"></param>
        /// <returns></returns>
        public T DataReaderToModel<T>(IDataReader datareader)
          where T : new()
        {
            //如果读取出数据库为空则返回一个错误
            if (datareader == null)
            {
                throw new ArgumentNullException("数据为空");
            }

            //实例化一个new T
            T t = new T();

            //获取Model的类型
            Type modelType = typeof(T);

            //获取Model类型中所有的字段
            System.Reflection.PropertyInfo[] properties = modelType.GetProperties();

            try
            {
                // Only the first row is read; with no row the method returns a new T with default
                // property values.
                if (datareader.Read())
                {
                    //将数据通过反射装入对象
                    foreach (System.Reflection.PropertyInfo column in properties)
                    {
                        // Each public property is looked up by its own name, so the row needs a
                        // column of that name. DBNull becomes null, and other values are assigned
                        // without conversion, so a column's runtime type must fit its property
                        // type.
                        column.SetValue(t, datareader[column.Name] == DBNull.Value ? null : datareader[column.Name], null);
                    }
                }
            }
            catch (Exception ex)
            { throw new Exception(ex.Message); }
            finally { datareader.Close(); }

            // By this point the finally block has closed the reader, and with it any connection
            // opened by ExecuteReader.
            return t;
        }


        /// <summary>
        /// 数据模型转换成参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        /// <returns></returns>
        public IDbDataParameter[] ModelToDbParameters<T>(T model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model不能为空");
            }

            Type modelType = typeof(T);

            //获取Model类型中所有的字段
            System.Reflection.PropertyInfo[] properties = modelType.GetProperties();

            // Creates one parameter for each public property of T, named "@" plus the property
            // name, which matches the placeholders ModelToSql writes.
            IDbDataParameter[] Param = new IDbDataParameter[properties.Length];

            int i = 0;

            foreach (System.Reflection.PropertyInfo column in properties)
            {
                // Under backtick quoting a DateTime is sent as text in the pattern yyyy-MM-dd
                // HH:mm:ss.fff. A DateTime? property has a different PropertyType and takes the
                // other branch.
                if (leftQuote == "`" && column.PropertyType == typeof(DateTime))
                {
                    //将DateTime类型转成SQLite适用的字符串格式
                    DateTime datetimevalue = (DateTime)column.GetValue(model, null);
                    Param[i++] = db.CreateParameter("@" + column.Name, datetimevalue.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                }
                else
                {
                    // A null property value is sent as DBNull.Value. Because the two-argument
                    // CreateParameter is used, the parameter carries DbType.String and Size 0.
                    Param[i++] = db.CreateParameter("@" + column.Name, column.GetValue(model, null) ?? DBNull.Value);
                }
            }

            return Param;
        }


        /// <summary>
        /// 执行指定的方法
        /// </summary>
        /// <param name="MethodName">方法名称</param>
        /// <param name="types">参数类型</param>
        /// <param name="pars">参数</param>
        /// <returns></returns>
        public object RunMethod(string MethodName, Type[] types, object[] pars)
        {
            Type type = conn.GetType();

            // With no type list the method is found by name alone, which throws
            // AmbiguousMatchException if the connection type has overloads of that name; passing
            // types selects a single overload.
            System.Reflection.MethodInfo mi = types == null ? type.GetMethod(MethodName) : type.GetMethod(MethodName, types);

            // The connection is opened around the invoked method and closed right after it
            // returns.
            Open();

            object obj = mi.Invoke(conn, pars);

            Close();

            return obj;
        }

        /// <summary>
        /// Uses the lookup by name alone, so the method name must not be overloaded on the
        /// connection type.
        /// </summary>
        public object RunMethod(string MethodName, object[] pars)
        {
            return RunMethod(MethodName, null, pars);
        }

        /// <summary>
        /// 向表中添加数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="TableName">表名</param>
        /// <param name="DataModel">数据模型</param>
        /// <returns>是否添加成功</returns>
        public bool AddDataToTable<T>(string TableName, T DataModel)
        {
            // The parameters come from typeof(T), while ModelToSql reads DataModel.GetType(); the
            // two lists agree when the model's runtime type is exactly T.
            var pars = ModelToDbParameters<T>(DataModel);

            string ParName, FieldName;
            //创建字段名和参数名
            ModelToSql<T>(DataModel, out FieldName, out ParName);

            string SQL = "insert into {3}{0}{4} ({1}) values({2})";

            // Fills {3} and {4} with the quote characters. For a class User with Name and a
            // DateTime Created, SQLite gives insert into `User` (`Name`,`Created`)
            // values(@Name,datetime(@Created)); bracket quoting gives insert into [User]
            // ([Name],[Created]) values(@Name,@Created).
            SQL = string.Format(SQL, TableName, FieldName, ParName, leftQuote, rightQuote);

            return ExecuteNonQuery(SQL, pars) > 0;
        }

        public bool AddDataToTable<T>(T DataModel)
        {
            // The table name is the model's runtime class name, so a User object is inserted into
            // table User.
            return AddDataToTable<T>(DataModel.GetType().Name, DataModel);
        }


        /// <summary>
        /// 更新表中的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="TableName"></param>
        /// <param name="identifying"></param>
        /// <param name="DataModel"></param>
        /// <returns></returns>
        public bool UpdateData<T>(string TableName, string identifying, T DataModel)
        {
            // Every property becomes a parameter, the key property included, so the @ placeholder
            // in the where clause has a value to bind to.
            var pars = ModelToDbParameters<T>(DataModel);

            string FieldName;

            ModelToSql<T>(DataModel, identifying, out FieldName);

            // The key column in the where clause is not quoted, and its placeholder is @ plus
            // identifying as given. For a User with ID and Name and identifying "ID", the result
            // is update [User] set [Name]=@Name where ID=@ID.
            string SQL = "update {3}{0}{4} set {1} where {2}=@{2}";

            SQL = string.Format(SQL, TableName, FieldName, identifying, leftQuote, rightQuote);

            return ExecuteNonQuery(SQL, pars) > 0;
        }

        public bool UpdateData<T>(string identifying, T DataModel)
        {
            // The table name comes from the model's runtime class name, as in AddDataToTable.
            return UpdateData<T>(DataModel.GetType().Name, identifying, DataModel);
        }


        /// <summary>
        /// 把分析对象转换成字段名称
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Model"></param>
        /// <param name="identifying"></param>
        /// <param name="FieldName"></param>
        public void ModelToSql<T>(T Model, string identifying, out string FieldName)
        {
            StringBuilder sbName = new StringBuilder();

            Type type = Model.GetType();

            PropertyInfo[] properties = type.GetProperties();

            foreach (PropertyInfo property in properties)
            {
                // The comparison ignores case, so identifying "id" still drops a property named ID
                // from the set list; each other property becomes quote, name, quote, =@name.
                if (property.Name.ToLower() != identifying.ToLower())
                {
                    sbName.AppendFormat("{1}{0}{2}=@{0},", property.Name, leftQuote, rightQuote);
                }
            }

            // Only the trailing comma is trimmed; a model whose only property is the key gives an
            // empty set list.
            FieldName = sbName.ToString().TrimEnd(",".ToCharArray());
        }

        /// <summary>
        /// 把分析对象转换成字段名和参数名称
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Model"></param>
        /// <param name="FieldName"></param>
        /// <param name="ParName"></param>
        public void ModelToSql<T>(T Model, out string FieldName, out string ParName)
        {
            StringBuilder sbName = new StringBuilder();

            StringBuilder sbValue = new StringBuilder();

            Type type = Model.GetType();

            PropertyInfo[] properties = type.GetProperties();

            foreach (PropertyInfo property in properties)
            {
                // This is the same backtick test as in ModelToDbParameters, so datetime(@Name)
                // appears exactly where the parameter was sent as formatted text.
                if (leftQuote == "`" && property.PropertyType == typeof(DateTime))
                {
                    sbValue.AppendFormat("datetime(@{0}),", property.Name);
                }
                else
                {
                    sbValue.AppendFormat("@{0},", property.Name);
                }

                // Column names and placeholders are appended in the same property order, so the
                // nth column lines up with the nth value.
                sbName.AppendFormat("{1}{0}{2},", property.Name, leftQuote, rightQuote);

            }

            FieldName = sbName.ToString().TrimEnd(",".ToCharArray());

            ParName = sbValue.ToString().TrimEnd(",".ToCharArray());
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="FieldValue">字段值</param>
        /// <returns></returns>
        public bool DelData(string TableName, string FieldName, object FieldValue)
        {
            string SQL = "delete from {3}{0}{4} where {3}{1}{4}=@FieldValue";

            // FieldValue fills no placeholder, because {2} is absent from the template. The table
            // and field names are placed in the SQL between quotes, and the value travels only as
            // @FieldValue.
            SQL = string.Format(SQL, TableName, FieldName, FieldValue, leftQuote, rightQuote);

            // The value is sent in its Convert.ToString form, so 5 becomes "5" with DbType.String.
            IDbDataParameter[] pars = { db.CreateParameter("@FieldValue", Convert.ToString(FieldValue)) };

            return ExecuteNonQuery(SQL, pars) > 0;
        }

        /// <summary>
        /// 数据是否存在
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="FieldValue">字段值</param>
        /// <returns></returns>
        public bool DataIsExist(string TableName, string FieldName, object FieldValue)
        {
            string SQL = "select count(*) from {3}{0}{4} where {3}{1}{4}=@FieldValue";

            SQL = string.Format(SQL, TableName, FieldName, FieldValue, leftQuote, rightQuote);

            IDbDataParameter[] pars = { db.CreateParameter("@FieldValue", Convert.ToString(FieldValue)) };

            // count(*) counts the matching rows, and any count above zero means the value exists.
            return Convert.ToInt32(ExecuteScalar(SQL, pars)) > 0;
        }

        /// <summary>
        /// 获取表中指定ID的数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="TableName">表名</param>
        /// <param name="id">ID</param>
        /// <returns></returns>
        public T GetModelByID<T>(string TableName, int id)
        where T : new()
        {
            // The key column is always named ID here.
            return GetModelByField<T>(TableName, "ID", id);
        }

        public T GetModelByID<T>(int id)
            where T : new()
        {
            //实例化一个new T
            T t = new T();

            // The instance exists only so that its runtime type name can be used as the table
            // name.
            Type modelType = t.GetType();

            string TableName = modelType.Name;

            return GetModelByField<T>(TableName, "ID", id);
        }

        /// <summary>
        /// 获取表中指定字段值的数据
        /// </summary>
        /// <typeparam name="T">实体模型</typeparam>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="FieldValue">字段值</param>
        /// <returns></returns>
        public T GetModelByField<T>(string TableName, string FieldName, object FieldValue)
        where T : new()
        {
            // select * returns every column, so DataReaderToModel can find one for each property.
            string SQL = "select * from {3}{0}{4} where {3}{1}{4}=@FieldValue";

            SQL = string.Format(SQL, TableName, FieldName, FieldValue, leftQuote, rightQuote);

            IDbDataParameter[] pars = { db.CreateParameter("@FieldValue", Convert.ToString(FieldValue)) };

            // DataReaderToModel maps only the first matching row and closes the reader, which also
            // closes the connection.
            return DataReaderToModel<T>(ExecuteReader(SQL, pars));
        }

        public T GetModelByField<T>(string FieldName, object FieldValue)
            where T : new()
        {
            //实例化一个new T
            T t = new T();

            Type modelType = t.GetType();

            string TableName = modelType.Name;

            return GetModelByField<T>(TableName, FieldName, FieldValue);
        }

    }

    /// <summary>
    /// 数据库基类
    /// </summary>
    public class DbBase
    {
        //提供程序
        private String Dbprovider;
        //创建数据提供程序类的对象 
        private DbProviderFactory Factory;

        //构造函数初始化
        public DbBase(String dbProvider)
        {
            this.Dbprovider = dbProvider;
            // GetFactory resolves the name against the registered providers and throws if the name
            // is unknown; the parameterless constructor leaves Factory null until DbProvider is
            // set.
            this.Factory = System.Data.Common.DbProviderFactories.GetFactory(this.Dbprovider);
        }

        //无参构造
        public DbBase() { }

        //属性
        public String DbProvider
        {
            get { return this.Dbprovider; }
            //设置程序提供类
            set
            {
                this.Dbprovider = value;
                // Setting the property replaces the factory, so later connections, commands and
                // parameters come from the new provider.
                this.Factory = System.Data.Common.DbProviderFactories.GetFactory(this.Dbprovider);
            }
        }


        /// <summary>
        /// 创建命令对象，指定SQL语句，连接对象，参数对象
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <param name="CmdType">类型</param>
        /// <param name="conn">连接对象</param>
        /// <param name="pars">参数对象</param>
        /// <returns></returns>
        public IDbCommand CreateCommand(string strSql, CommandType CmdType, IDbConnection conn, IDataParameter[] pars)
        {

            //检查
            if (string.IsNullOrEmpty(Dbprovider) || Dbprovider.Length <= 0)
            {
                // The same guard protects CreateConnection and CreateAdapter, so an instance built
                // with the parameterless constructor fails here until DbProvider is set.
                throw new ArgumentException("请设置数据提供程序");
            }

            //创建命令对象
            IDbCommand cmd = Factory.CreateCommand();
            //添加 SQL 语句
            cmd.CommandText = strSql;
            //命令类型
            cmd.CommandType = CmdType;

            //连接对象
            cmd.Connection = conn;

            if (pars != null)
            {
                foreach (IDataParameter par in pars)
                {
                    // Parameters are added in array order; a null array leaves the collection
                    // empty.
                    cmd.Parameters.Add(par);
                }
            }

            return cmd;
        }

        /// <summary>
        /// 创建命令对象，指定SQL语句和连接对象
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <param name="conn">连接对象</param>
        /// <returns></returns>
        public IDbCommand CreateCommand(string strSql, IDbConnection conn)
        {
            return CreateCommand(strSql, CommandType.Text, conn, null);
        }


        /// <summary>
        /// 创建命令对象，指定SQL语句和类型
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <returns></returns>
        public IDbCommand CreateCommand(string strSql, CommandType CmdType)
        {
            return CreateCommand(strSql, CmdType, null, null);
        }


        /// <summary>
        /// 创建命令对象，只指定SQL语句
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <returns></returns>
        public IDbCommand CreateCommand(string strSql)
        {
            // The null argument binds to the IDbConnection overload, because null cannot convert
            // to CommandType, giving a text command with no connection.
            return CreateCommand(strSql, null);
        }

        /// <summary>
        /// 创建命令对象，仅数据提供器
        /// </summary>
        /// <returns></returns>
        public IDbCommand CreateCommand()
        {
            // Gives a command with empty text; CreateParameter uses it to get a parameter object
            // of the provider's own type.
            return CreateCommand("");
        }


        /// <summary>
        /// 创建连接对象
        /// </summary>
        /// <param name="strConn">连接字符串</param>
        /// <returns></returns>
        public IDbConnection CreateConnection(string strConn)
        {

            //检查
            if (string.IsNullOrEmpty(Dbprovider) || Dbprovider.Length <= 0)
            {
                throw new ArgumentException("请设置数据提供程序");
            }

            //创建连接对象
            IDbConnection conn = Factory.CreateConnection();
            //添加连接字符串
            conn.ConnectionString = strConn;
            //返回连接对象
            return conn;
        }


        /// <summary>
        /// 只创建连接对象
        /// </summary>
        /// <returns></returns>
        public IDbConnection CreateConnection()
        {
            // The connection string is empty and must be set before the connection is opened.
            return CreateConnection("");
        }


        /// <summary>
        /// 创建DataAdapter
        /// </summary>
        /// <returns></returns>
        public IDbDataAdapter CreateAdapter(IDbCommand cmd)
        {

            if (string.IsNullOrEmpty(Dbprovider) || Dbprovider.Length <= 0)
            {
                throw new ArgumentException("请设置数据提供程序");
            }

            IDbDataAdapter adapter = Factory.CreateDataAdapter();
            // The adapter's select command is the command passed in, so Fill runs it; a null here
            // gives an adapter with no SelectCommand, as in the overload below.
            adapter.SelectCommand = cmd;
            return adapter;
        }


        /// <summary>
        /// 只创建配置器
        /// </summary>
        /// <returns></returns>
        public IDbDataAdapter CreateAdapter()
        {
            return CreateAdapter(null);
        }


        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="Name">参数名称</param>
        /// <param name="value">参数值</param>
        /// <param name="parType">参数类型</param>
        /// <param name="size">数据大小</param>
        /// <param name="parameterDirection">类型方向</param>
        /// <returns></returns>
        public IDbDataParameter CreateParameter(string Name, object value, DbType parType, int size, ParameterDirection parameterDirection)
        {
            // A new command from the current factory supplies the parameter, so this path depends
            // on the provider check in CreateCommand.
            IDbDataParameter parameter = CreateCommand().CreateParameter();

            // Every shorter overload below passes its defaults down to this one, which sets the
            // type, value, size, direction and name.
            parameter.DbType = parType;
            parameter.Value = value;
            parameter.Size = size;
            parameter.Direction = parameterDirection;
            parameter.ParameterName = Name;

            return parameter;
        }


        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="Name">参数名称</param>
        /// <param name="value">参数值</param>
        /// <param name="parType">参数类型</param>
        public IDbDataParameter CreateParameter(string Name, object value, DbType parType, int size)
        {
            // Defaults the direction to Input.
            return CreateParameter(Name, value, parType, size, ParameterDirection.Input);
        }


        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="Name">参数名称</param>
        /// <param name="value">参数值</param>
        public IDbDataParameter CreateParameter(string Name, object value, int size)
        {
            // Defaults the type to DbType.String.
            return CreateParameter(Name, value, DbType.String, size);
        }


        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="Name">参数名称</param>
        /// <param name="value">参数值</param>
        /// <returns></returns>
        public IDbDataParameter CreateParameter(string Name, object value, DbType parType)
        {
            // Defaults the size to 0.
            return CreateParameter(Name, value, parType, 0);
        }


        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="Name">参数名称</param>
        /// <param name="value">参数值</param>
        /// <returns></returns>
        public IDbDataParameter CreateParameter(string Name, object value)
        {
            // The literal 0 picks the (string, object, int) overload over the DbType one because
            // int is an exact match, so two-argument calls get DbType.String and Size 0.
            return CreateParameter(Name, value, 0);
        }


        /// <summary>
        /// 创建参数
        /// </summary>
        /// <param name="Name">参数名称</param>
        /// <returns></returns>
        public IDbDataParameter CreateParameter(string Name)
        {
            // The value defaults to DBNull.Value.
            return CreateParameter(Name, DBNull.Value);
        }


        /// <summary>
        /// 创建参数，仅数据提供程序
        /// </summary>
        /// <returns></returns>
        public IDbDataParameter CreateParameter()
        {
            // Takes the parameter straight from the factory, skipping the provider check, with no
            // name or value set.
            return Factory.CreateParameter();
        }

        /// <summary>
        /// 检索已注册的.NET数据提供程序
        /// </summary>
        /// <returns></returns>
        public static System.Data.DataTable GetProviderFactoryClasses()
        {
            // Lists the registered providers; the invariant names in this table are the names the
            // constructors accept.
            return DbProviderFactories.GetFactoryClasses();
        }
    }
}
