/*
 * Loads database connection settings from an INI file into static properties. CarregarVariaveis
 * reads the file path from GerenciadorConfiguracoes.AppSetting, parses the file as Latin-1 and
 * calls LoadConfig. LoadConfig copies the SMART section entries and takes the password from
 * ELogPass passed through OfDecrypt when that entry is non-empty, else from LogPass. The
 * connection properties are assigned only at the end of LoadConfig, so callers must run
 * CarregarVariaveis successfully before reading them. Any failure is rethrown as ArgumentException
 * carrying the original message.
 */
using System;
using System.Text;
using IniParser;
using IniParser.Model;
using WorkerIntegracao;

namespace worker_rac.Entity
{
    public static class Conexao
    {
        public static IniData IniConfig { get; private set; }
        public static string ServerName { get; private set; }
        public static string UserName { get; private set; }
        public static string Password { get; private set; }
        public static string UserId { get; private set; }
        public static string Database { get; private set; }

        public static void CarregarVariaveis()
        {
            try
            {
                FileIniDataParser iniparser = new();
                var iniPath = GerenciadorConfiguracoes.AppSetting["WorkerRac:caminhoIniWindows"];

                IniConfig = iniparser.ReadFile(iniPath, Encoding.Latin1);
                LoadConfig();
            }
            catch (Exception ex)
            {
                throw new ArgumentException($"Não foi possível ler o arquivo INI SMART em c:\\smart\\workerrac.ini \n- {ex.Message}");
            }
        }

        private static void LoadConfig()
        {
            Console.WriteLine("Realizando leitura do arquivo ini...");
            string serverName = IniConfig["SMART"]["ServerName"];
            string? logId = IniConfig["SMART"]["LogId"];
            string logPass = IniConfig["SMART"]["LogPass"];
            string eLogPass = IniConfig["SMART"]["ELogPass"];
            string userId = IniConfig["SMART"]["UserId"];
            string database = IniConfig["SMART"]["DataBase"];



            // The two password entries are printed as *** so their values never reach the console.
            Console.WriteLine($"Realizando ... {serverName}, {logId}, ***, ***, {userId}, {database} ");
            string decryptedPassword = string.IsNullOrEmpty(eLogPass)
                ? logPass
                : OfDecrypt(eLogPass);

            ServerName = serverName;
            UserName = logId;
            Password = decryptedPassword;
            UserId = userId;
            Database = database;
        }

        /// <summary>
        /// Output has the same length as the input; each character is the input character's code
        /// minus the code of the key character at a position that cycles over the three-character
        /// key, so a five-character input uses key positions 1, 2, 3, 1, 2.
        /// </summary>
        private static string OfDecrypt(string encryptedString)
        {
            string strL;
            string strC = encryptedString;
            string strC1 = "MWA";
            string strc0 = "";
            int an = 1;
            int av1 = strC1.Length, av2 = strC.Length;

            for (int i = 1; i <= av2; ++i)
            {
                // Right(strC, av2 - i + 1) keeps the suffix starting at index i - 1 and Asc takes
                // its first char, so this reads the i-th input character.
                int index1 = Asc(Right(strC, av2 - i + 1));
                int index2 = Asc(Right(strC1, av1 - an + 1));

                // The cast to char runs unchecked, so a negative difference wraps around instead
                // of throwing.
                index1 = index1 - index2;
                strL = ((char)index1).ToString();
                strc0 += strL;
                ++an;

                if (an > av1) an = 1;
            }

            return strc0;
        }

        private static string Right(string str, int len) => str.Substring(str.Length - len);
        private static int Asc(string str) => str.ToCharArray()[0];
    }

}
