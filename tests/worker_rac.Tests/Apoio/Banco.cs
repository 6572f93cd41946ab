/*
 * Reads the server, user and password from src/workerrac.ini, found by climbing up from the test
 * binary folder, and opens MySqlConnector connections to the rac_teste database with them. Recriar
 * drops and rebuilds that database from src/schema.sql; Executar, Inserir, Linhas and Contar run
 * SQL, insert anonymous objects and read rows back. The assembly attribute turns off parallel test
 * runs, because every test drops and recreates this same database.
 */
using System.Text.RegularExpressions;
using MySqlConnector;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace worker_rac.Tests.Apoio
{
    /// <summary>
    /// Banco próprio dos testes (rac_teste) no servidor do banco stand-in, com o servidor, usuário e
    /// senha de src/workerrac.ini. Cada teste o recria vazio, com src/schema.sql, e insere seus dados.
    /// </summary>
    public static class Banco
    {
        public const string Nome = "rac_teste";
        /// <summary>
        /// Static initializers run in textual order, and ValorIni reads through Raiz, so Raiz must
        /// stay declared above Servidor, Usuario and Senha.
        /// </summary>
        public static readonly string Raiz = AcharRaiz();
        public static readonly string Servidor = ValorIni("ServerName");
        public static readonly string Usuario = ValorIni("LogId");
        public static readonly string Senha = ValorIni("LogPass");

        private static string AcharRaiz()
        {
            var pasta = AppContext.BaseDirectory;
            // Each pass moves up one parent. If no ancestor holds the file, pasta ends as null,
            // Path.Combine throws and the static initialization of Banco fails.
            while (!File.Exists(Path.Combine(pasta, "src", "workerrac.ini")))
                pasta = Path.GetDirectoryName(pasta);
            return pasta;
        }

        /// <summary>
        /// Multiline makes ^ and $ match at each line, and the lazy group with \r? drops a trailing
        /// CR. For example, "ServerName=host,3307\r" yields "host,3307". The first matching line in
        /// the file wins, whatever its section, and a missing key yields "".
        /// </summary>
        private static string ValorIni(string chave) =>
            Regex.Match(File.ReadAllText(Path.Combine(Raiz, "src", "workerrac.ini")), $@"^{chave}=(.*?)\r?$", RegexOptions.Multiline).Groups[1].Value;

        public static MySqlConnection Abrir(string banco = Nome)
        {
            // Servidor must be "host,port". Without a comma, partes[1] throws.
            var partes = Servidor.Split(',');
            var conexao = new MySqlConnection(new MySqlConnectionStringBuilder
            {
                Server = partes[0],
                Port = uint.Parse(partes[1]),
                UserID = Usuario,
                Password = Senha,
                Database = banco
            }.ConnectionString);
            conexao.Open();
            return conexao;
        }

        public static void Recriar()
        {
            // Connects with an empty database name because rac_teste may not exist yet when the
            // drop and create run.
            using (var conexao = Abrir(""))
            using (var comando = new MySqlCommand($"DROP DATABASE IF EXISTS {Nome}; CREATE DATABASE {Nome};", conexao))
                comando.ExecuteNonQuery();
            // The whole schema file is sent as a single multi-statement command.
            Executar(File.ReadAllText(Path.Combine(Raiz, "src", "schema.sql")));
        }

        public static void Executar(string sql, params (string nome, object valor)[] parametros)
        {
            using var conexao = Abrir();
            using var comando = new MySqlCommand(sql, conexao);
            foreach (var (nome, valor) in parametros)
                comando.Parameters.AddWithValue(nome, valor ?? DBNull.Value);
            comando.ExecuteNonQuery();
        }

        /// <summary>INSERT com um parâmetro por propriedade do objeto.</summary>
        public static void Inserir(string tabela, object linha)
        {
            // Column names and parameter names both come from the property names. For example, new
            // { A = 1, B = "x" } gives INSERT INTO t (A, B) VALUES (@A, @B) with @A=1 and @B="x".
            var propriedades = linha.GetType().GetProperties();
            Executar($"INSERT INTO {tabela} ({string.Join(", ", propriedades.Select(p => p.Name))}) " +
                     $"VALUES ({string.Join(", ", propriedades.Select(p => "@" + p.Name))})",
                propriedades.Select(p => ("@" + p.Name, p.GetValue(linha))).ToArray());
        }

        public static List<Dictionary<string, object>> Linhas(string sql, params (string nome, object valor)[] parametros)
        {
            using var conexao = Abrir();
            using var comando = new MySqlCommand(sql, conexao);
            foreach (var (nome, valor) in parametros)
                comando.Parameters.AddWithValue(nome, valor);
            using var leitor = comando.ExecuteReader();
            var linhas = new List<Dictionary<string, object>>();
            while (leitor.Read())
                linhas.Add(Enumerable.Range(0, leitor.FieldCount).ToDictionary(leitor.GetName, i => leitor.IsDBNull(i) ? null : leitor.GetValue(i), StringComparer.OrdinalIgnoreCase));
            return linhas;
        }

        /// <summary>
        /// Reads back the alias n. Convert.ToInt64 accepts whichever integer type the server
        /// returns for COUNT(*).
        /// </summary>
        public static long Contar(string tabela) => Convert.ToInt64(Linhas($"SELECT COUNT(*) n FROM {tabela}")[0]["n"]);
    }
}
