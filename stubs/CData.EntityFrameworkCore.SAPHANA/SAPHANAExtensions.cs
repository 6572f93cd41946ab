// Stand-in do provider CData.EntityFrameworkCore.SAPHANA (CData, não servido aqui): o banco SAP HANA
// do hospital não existe nesta máquina, então UseSAPHANA repassa ao MariaDB pelo Pomelo
// (Pomelo.EntityFrameworkCore.MySql). Não é o provider real.
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Internal;
using MySqlConnector;

namespace CData.EntityFrameworkCore.SAPHANA
{
    public static class SAPHANADbContextOptionsBuilderExtensions
    {
        /// <summary>
        /// Recebe a connection string no formato do SQL Server montada pelo Program
        /// (Data Source=host,porta;Initial Catalog=...;User ID=...;Password=...) e a traduz para o
        /// MySqlConnector; sem porta, usa 3306.
        /// </summary>
        public static DbContextOptionsBuilder UseSAPHANA(this DbContextOptionsBuilder optionsBuilder, string connectionString)
        {
            var origem = new SqlConnectionStringBuilder(connectionString);
            var partes = (origem.DataSource ?? "").Split(',');
            var destino = new MySqlConnectionStringBuilder
            {
                Server = partes[0].Trim(),
                Port = partes.Length > 1 ? uint.Parse(partes[1].Trim()) : 3306,
                Database = origem.InitialCatalog,
                UserID = origem.UserID,
                Password = origem.Password
            };

            optionsBuilder.UseMySql(destino.ConnectionString, new MariaDbServerVersion(new Version(10, 11)));
            optionsBuilder.ReplaceService<IRawSqlCommandBuilder, SqlParameterRawSqlCommandBuilder>();
            return optionsBuilder;
        }
    }

    /// <summary>
    /// O código do worker passa Microsoft.Data.SqlClient.SqlParameter ao ExecuteSqlRaw, que o
    /// MySqlConnector recusa: cada SqlParameter vira um MySqlParameter de mesmo nome e valor.
    /// </summary>
#pragma warning disable EF1001
    public class SqlParameterRawSqlCommandBuilder : RawSqlCommandBuilder
    {
        public SqlParameterRawSqlCommandBuilder(
            IRelationalCommandBuilderFactory relationalCommandBuilderFactory,
            ISqlGenerationHelper sqlGenerationHelper,
            IParameterNameGeneratorFactory parameterNameGeneratorFactory,
            IRelationalTypeMappingSource typeMappingSource)
            : base(relationalCommandBuilderFactory, sqlGenerationHelper, parameterNameGeneratorFactory, typeMappingSource)
        {
        }

        public override RawSqlCommand Build(string sql, IEnumerable<object> parameters, IModel model)
            => base.Build(sql, parameters.Select(p => p is SqlParameter s ? new MySqlParameter(s.ParameterName, s.Value) : p), model);
    }
#pragma warning restore EF1001
}
