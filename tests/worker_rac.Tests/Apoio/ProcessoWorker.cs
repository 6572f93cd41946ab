using System.Diagnostics;
using System.Text;
using System.Text.Json;

namespace worker_rac.Tests.Apoio
{
    /// <summary>
    /// Roda o worker compilado como o usuário o roda: "dotnet worker_rac.dll" numa pasta temporária que
    /// tem o appsettings.json e o INI SMART, este apontando para o banco dos testes.
    /// </summary>
    public static class ProcessoWorker
    {
        public const string MarcaCiclo = "Worker Realizando Integração de RAC";

        /// <summary>
        /// Espera até <paramref name="pronto"/> valer, ou, sem ele, até o primeiro ciclo começar e mais
        /// alguns segundos (ou até <paramref name="segundos"/>); então encerra o worker e devolve a saída.
        /// </summary>
        public static string Executar(Func<string, bool> pronto = null, int segundos = 25, string tipoBanco = "SapHana",
            string tempoCiclo = "60", string dataIni = "", string logPass = null, string eLogPass = "")
        {
            var pasta = Directory.CreateTempSubdirectory("worker_rac").FullName;
            File.WriteAllText(Path.Combine(pasta, "appsettings.json"), JsonSerializer.Serialize(new
            {
                WorkerRac = new { tipoBanco, caminhoIniWindows = "workerrac.ini", tempociclo = tempoCiclo, DataIni = dataIni }
            }));
            File.WriteAllText(Path.Combine(pasta, "workerrac.ini"),
                $"[SMART]\nServerName={Banco.Servidor}\nLogId={Banco.Usuario}\nLogPass={logPass ?? Banco.Senha}\n" +
                $"ELogPass={eLogPass}\nUserId={Banco.Usuario}\nDataBase={Banco.Nome}\n", Encoding.Latin1);

            var inicio = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "worker_rac.dll"))
            {
                WorkingDirectory = pasta,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            var saida = new StringBuilder();
            using var processo = new Process { StartInfo = inicio };
            processo.OutputDataReceived += (_, e) => { lock (saida) saida.AppendLine(e.Data); };
            processo.ErrorDataReceived += (_, e) => { lock (saida) saida.AppendLine(e.Data); };
            processo.Start();
            processo.BeginOutputReadLine();
            processo.BeginErrorReadLine();

            var relogio = Stopwatch.StartNew();
            TimeSpan? inicioCiclo = null;
            while (relogio.Elapsed < TimeSpan.FromSeconds(segundos) && !processo.HasExited)
            {
                Thread.Sleep(250);
                if (pronto != null) { lock (saida) if (pronto(saida.ToString())) break; continue; }
                lock (saida) if (inicioCiclo == null && saida.ToString().Contains(MarcaCiclo)) inicioCiclo = relogio.Elapsed;
                if (inicioCiclo != null && relogio.Elapsed - inicioCiclo > TimeSpan.FromSeconds(6)) break;
            }
            if (!processo.HasExited) processo.Kill(true);
            processo.WaitForExit();
            Directory.Delete(pasta, true);
            lock (saida) return saida.ToString();
        }

        public static int Ocorrencias(string saida, string texto) => (saida.Length - saida.Replace(texto, "").Length) / texto.Length;
    }
}
