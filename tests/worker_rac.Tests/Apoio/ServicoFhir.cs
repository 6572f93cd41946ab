/*
 * Builds a FhirService inside the test process. A service collection registers its four EF Core
 * contexts through UseSAPHANA, with a connection string made from the INI values, and one scope
 * factory is shared by FhirService and LogNwaRspService, so calls and their log rows reach the
 * same database. SemXDebugId is a message handler that removes the x-debug-id header from
 * responses.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using CData.EntityFrameworkCore.SAPHANA;
using worker_rac.Context;
using worker_rac.Services;

namespace worker_rac.Tests.Apoio
{
    /// <summary>
    /// FhirService no próprio processo do teste, com os contextos que ele e o registro usam, apontando
    /// para o banco dos testes.
    /// </summary>
    public static class ServicoFhir
    {
        public static FhirService Criar(HttpClient httpClient = null)
        {
            var servicos = new ServiceCollection();
            // DataSource carries "host,port" as written in the INI, which is the form UseSAPHANA
            // splits on the comma.
            var conexao = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder
            {
                DataSource = Banco.Servidor, UserID = Banco.Usuario, Password = Banco.Senha, InitialCatalog = Banco.Nome
            }.ConnectionString;
            servicos.AddDbContext<FenretixConnectDb>(o => o.UseSAPHANA(conexao));
            servicos.AddDbContext<NwaDb>(o => o.UseSAPHANA(conexao));
            servicos.AddDbContext<CntDb>(o => o.UseSAPHANA(conexao));
            servicos.AddDbContext<ResFenreTixDb>(o => o.UseSAPHANA(conexao));
            var escopos = servicos.BuildServiceProvider().GetRequiredService<IServiceScopeFactory>();
            // Without an httpClient, a plain HttpClient is used, so responses keep the x-debug-id
            // header.
            return new FhirService(NullLogger<FhirService>.Instance, escopos, httpClient ?? new HttpClient(),
                new LogNwaRspService(NullLogger<LogNwaRspService>.Instance, escopos));
        }

        /// <summary>Tira o cabeçalho x-debug-id das respostas da API.</summary>
        public class SemXDebugId : DelegatingHandler
        {
            /// <summary>
            /// Wraps a new HttpClientHandler, so the handler can be passed directly to an
            /// HttpClient.
            /// </summary>
            public SemXDebugId() : base(new HttpClientHandler()) { }

            /// <summary>
            /// Only the synchronous Send is overridden. Requests made through SendAsync reach the
            /// inner handler directly and keep the header.
            /// </summary>
            protected override HttpResponseMessage Send(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var resposta = base.Send(request, cancellationToken);
                resposta.Headers.Remove("x-debug-id");
                return resposta;
            }
        }
    }
}
