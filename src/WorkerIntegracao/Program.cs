/*
 * Runs the integration worker as a Windows service. Main reads the database type from the static
 * configuration, loads the connection values through Conexao.CarregarVariaveis, and builds one
 * connection string from them. It then registers eight EF Core contexts that all share that string
 * and the chosen provider, along with the hosted worker, singleton and scoped services, and a
 * typed HttpClient. After that it blocks in host.Run. GerenciadorConfiguracoes loads
 * appsettings.json once, the first time AppSetting is read, so that first read inside
 * ConfigureServices is what triggers loading.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.DependencyInjection;
using System.Runtime.Versioning;
using Microsoft.Extensions.Configuration;
using WorkerIntegracao;
using DtoDb = worker_rac.Context.DtoDb;
using Oracle.EntityFrameworkCore;
using CData.EntityFrameworkCore.SAPHANA;

[assembly: SupportedOSPlatform("windows")]
internal class Program
{

    /// <summary>
    /// Builds the host, registers everything inside ConfigureServices, then hands control to the
    /// host until shutdown.
    /// </summary>
    private static void Main(string[] args)
    {
        // UseWindowsService hooks into the service control manager when the process runs as a
        // Windows service, and has no effect when it is started from a console.
        IHost host = Host.CreateDefaultBuilder(args)
        .UseWindowsService()
        .ConfigureServices((context, services) =>
        {

            services.AddHostedService<worker_rac.Worker>();

            // This reads the static GerenciadorConfiguracoes, not context.Configuration. Each
            // switch below compares the value case-sensitively, so a missing key (null) or
            // "sqlserver" falls to the default branch.
            var tipoBanco = GerenciadorConfiguracoes.AppSetting["WorkerRac:tipoBanco"];
            // This must run before the builder below reads Conexao's ServerName, UserName,
            // Password and Database.
            worker_rac.Entity.Conexao.CarregarVariaveis();
            // SqlConnectionStringBuilder produces SQL Server keyword syntax, for example "Data
            // Source=...;Initial Catalog=...". The Oracle and SapHana branches receive this same
            // string unchanged.
            var builder = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder
            {
                DataSource = worker_rac.Entity.Conexao.ServerName,
                UserID = worker_rac.Entity.Conexao.UserName,
                Password = worker_rac.Entity.Conexao.Password,
                InitialCatalog = worker_rac.Entity.Conexao.Database,
                TrustServerCertificate = true
            };

            // AddDbContext invokes the options lambda when a context's options are first built,
            // not when the host is built. An unsupported tipoBanco therefore throws when a context
            // is first resolved rather than at startup. Scoped lifetime gives each DI scope its
            // own context instance.
            services.AddDbContext<worker_rac.Context.CntDb>(options =>
            {
                switch (tipoBanco)
                {
                    case "SqlServer":
                        options.UseSqlServer(builder.ConnectionString);
                        break;
                    case "Oracle":
                        options.UseOracle(builder.ConnectionString);
                        break;
                    case "SapHana":
                        options.UseSAPHANA(builder.ConnectionString);
                        break;
                    default:
                        // Thrown from inside the options lambda, so the exception surfaces to
                        // whichever code resolves the context.
                        throw new Exception("Database não suportado.");
                }
            }, ServiceLifetime.Scoped);
            // Every context repeats the same three-way switch with the same connection string.
            // Adding or renaming a provider means editing all eight blocks alike.
            services.AddDbContext<worker_rac.Context.DtoDb>(options =>
            {
                switch (tipoBanco)
                {
                    case "SqlServer":
                        options.UseSqlServer(builder.ConnectionString);
                        break;
                    case "Oracle":
                        options.UseOracle(builder.ConnectionString);
                        break;
                    case "SapHana":
                        options.UseSAPHANA(builder.ConnectionString);
                        break;
                    default:
                        throw new Exception("Database não suportado.");
                }
            }, ServiceLifetime.Scoped);

            services.AddDbContext<worker_rac.Context.NwaDb>(options =>
            {
                switch (tipoBanco)
                {
                    case "SqlServer":
                        options.UseSqlServer(builder.ConnectionString);
                        break;
                    case "Oracle":
                        options.UseOracle(builder.ConnectionString);
                        break;
                    case "SapHana":
                        options.UseSAPHANA(builder.ConnectionString);
                        break;
                    default:
                        throw new Exception("Database não suportado.");
                }
            }, ServiceLifetime.Scoped);
            services.AddDbContext<worker_rac.Context.PinDb>(options =>
            {
                switch (tipoBanco)
                {
                    case "SqlServer":
                        options.UseSqlServer(builder.ConnectionString);
                        break;
                    case "Oracle":
                        options.UseOracle(builder.ConnectionString);
                        break;
                    case "SapHana":
                        options.UseSAPHANA(builder.ConnectionString);
                        break;
                    default:
                        throw new Exception("Database não suportado.");
                }
            }, ServiceLifetime.Scoped);
            services.AddDbContext<worker_rac.Context.FenretixConnectDb>(options =>
            {
                switch (tipoBanco)
                {
                    case "SqlServer":
                        options.UseSqlServer(builder.ConnectionString);
                        break;
                    case "Oracle":
                        options.UseOracle(builder.ConnectionString);
                        break;
                    case "SapHana":
                        options.UseSAPHANA(builder.ConnectionString);
                        break;
                    default:
                        throw new Exception("Database não suportado.");
                }
            }, ServiceLifetime.Scoped);
            services.AddDbContext<worker_rac.Context.ResFenreTixDb>(options =>
            {
                switch (tipoBanco)
                {
                    case "SqlServer":
                        options.UseSqlServer(builder.ConnectionString);
                        break;
                    case "Oracle":
                        options.UseOracle(builder.ConnectionString);
                        break;
                    case "SapHana":
                        options.UseSAPHANA(builder.ConnectionString);
                        break;
                    default:
                        throw new Exception("Database não suportado.");
                }
            }, ServiceLifetime.Scoped);

            services.AddDbContext<worker_rac.Context.TemplateDb>(options =>
            {
                switch (tipoBanco)
                {
                    case "SqlServer":
                        options.UseSqlServer(builder.ConnectionString);
                        break;
                    case "Oracle":
                        options.UseOracle(builder.ConnectionString);
                        break;
                    case "SapHana":
                        options.UseSAPHANA(builder.ConnectionString);
                        break;
                    default:
                        throw new Exception("Database não suportado.");
                }
            }, ServiceLifetime.Scoped);

            services.AddDbContext<worker_rac.Context.IniDb>(options =>
            {
                switch (tipoBanco)
                {
                    case "SqlServer":
                        options.UseSqlServer(builder.ConnectionString);
                        break;
                    case "Oracle":
                        options.UseOracle(builder.ConnectionString);
                        break;
                    case "SapHana":
                        options.UseSAPHANA(builder.ConnectionString);
                        break;
                    default:
                        throw new Exception("Database não suportado.");
                }
            }, ServiceLifetime.Scoped);


            // These singletons live for the host's whole lifetime and are shared by every scope.
            services.AddSingleton<worker_rac.Interface.ILogNwaRspService, worker_rac.Services.LogNwaRspService>();
            services.AddSingleton<worker_rac.Interface.IFhirService, worker_rac.Services.FhirService>();
            services.AddSingleton<worker_rac.Services.ITemplateService, worker_rac.Services.TemplateService>();


            // Scoped services are created once per DI scope and receive that scope's context
            // instances.
            services.AddScoped<worker_rac.Interface.IConfiguracaoIniService, worker_rac.Services.ConfiguracaoIniService>();
            services.AddScoped<worker_rac.Interface.IConfiguracaoRepository, worker_rac.Services.ConfiguracaoRepository>();
            services.AddScoped<worker_rac.Interface.IOsmAssistencialRepository, worker_rac.Repositories.OsmAssistencialRepository>();
            services.AddScoped<worker_rac.Interface.IHspAmbulatorialRepository, worker_rac.Repositories.HspAmbulatorialRepository>();

            // This registers FhirService as a typed client under its concrete type only. Requests
            // for IFhirService are served by the singleton registration above.
            services.AddHttpClient<worker_rac.Services.FhirService>();

        }).Build();

        // Blocks until the host stops, through a service stop request or Ctrl+C in a console. The
        // hosted worker and all services run inside this call.
        host.Run();
    }    
}

namespace WorkerIntegracao
{

    /// <summary>
    /// Static holder for configuration that is needed before the host's own configuration exists,
    /// as in Main above.
    /// </summary>
    public static class GerenciadorConfiguracoes
    {
        /// <summary>
        /// Set once by the static constructor and never replaced. Every reader shares the same
        /// IConfiguration instance.
        /// </summary>
        public static IConfiguration AppSetting { get; }
        /// <summary>
        /// The runtime runs this constructor once, on first access to the class. If
        /// appsettings.json is missing or invalid, the error is wrapped in a
        /// TypeInitializationException, and every later access to AppSetting throws again.
        /// </summary>
        static GerenciadorConfiguracoes()
        {
            // Reads appsettings.json from the process's current directory; a Windows service, which
            // starts in the system folder, reads it from the executable's folder. The file is
            // required, so a missing file throws when this class is first touched.
            AppSetting = new ConfigurationBuilder()
            .SetBasePath(Microsoft.Extensions.Hosting.WindowsServices.WindowsServiceHelpers.IsWindowsService() ? AppContext.BaseDirectory : Directory.GetCurrentDirectory())
            .AddJsonFile(path: "appsettings.json")
            .Build();
        }
    }
}
