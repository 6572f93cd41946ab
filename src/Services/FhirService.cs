/*
 * Talks to the clinical records API over blocking HTTP calls. Autenticar loads the connection
 * settings, posts them with an API key to the auth endpoint and keeps the returned JWT; the other
 * calls send that token as a Bearer header. BuscaTemplates returns the raw template list,
 * RetornaIdTemplate picks an id out of it by name, BuscaVariaveisTemplates fetches one template's
 * variables, and the two Executa methods post a serialized payload to a template's execute
 * endpoint. Execute replies and failed logins are recorded through ILogNwaRspService, while
 * template reads and transport errors only reach the logger.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using worker_rac.Entity;
using worker_rac.Interface;
using worker_rac.Modelo;

namespace worker_rac.Services
{
    /// <summary>
    /// Client for the clinical records API. The token and its expiry are static, so every instance
    /// shares one cached login. The base URL in cfg is per instance, so templates can only be
    /// fetched after Autenticar has loaded it; an instance without it logs in again.
    /// </summary>
    public class FhirService : IFhirService
    {
        private readonly ILogger<FhirService> _logger;
        private readonly IServiceScopeFactory _serviceScopeFactory;
        /// <summary>
        /// Used only through the synchronous Send, so every request blocks the calling thread until
        /// the response arrives.
        /// </summary>
        private readonly HttpClient _httpClient;
        private readonly ILogNwaRspService _logNwaRspService;


        private static string _accessToken;
        /// <summary>
        /// Exposes the shared static token. It is null until a login succeeds, and each later login
        /// replaces it for every instance.
        /// </summary>
        public string AccessToken => _accessToken;

        /// <summary>
        /// MinValue makes the first cache check fail, so the first call logs in.
        /// </summary>
        private static DateTime _tokenExpiration = DateTime.MinValue;
        /// <summary>
        /// The cache treats a token as expired this long before its real expiry. For example, with
        /// ValidTo at 10:00 UTC, a call at 09:56 checks 10:00 &gt; 10:01, which fails, so it logs
        /// in again.
        /// </summary>
        private static readonly TimeSpan ExpirationBuffer = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Filled by LoadConfigAsync in Autenticar. Its url is the base of every endpoint, its key
        /// goes in the login header, and the whole object becomes the login body.
        /// </summary>
        private readonly Autenticacao cfg = new Autenticacao();

        public FhirService(ILogger<FhirService> logger, IServiceScopeFactory serviceScopeFactory, HttpClient httpClient, ILogNwaRspService logNwaRspService)
        {
            _logger = logger;
            _serviceScopeFactory = serviceScopeFactory;
            _httpClient = httpClient;
            _logNwaRspService = logNwaRspService;
        }

        /// <summary>
        /// Returns true on a cache hit or a success status. Returns false when no URL is loaded, on
        /// a non-success status or on HttpRequestException. A success reply whose access_token is
        /// null or empty still returns true. Other exceptions, such as a missing access_token
        /// property, reach the caller.
        /// </summary>
        public bool Autenticar(string osmCnv)
        {
            _logger.LogInformation("AutenticarRAC");

            // Cache do Token JWT
            if (!string.IsNullOrEmpty(_accessToken) && _tokenExpiration > DateTime.UtcNow.Add(ExpirationBuffer) && !cfg.url.IsNullOrEmpty())
            {
                _logger.LogInformation("Token JWT em cache ainda é válido. Pulando autenticação.");
                return true; // Token ainda é válido, retorna sucesso
            }

            // On a cache hit this point is never reached, so cfg keeps the URL from an earlier
            // load. A fresh instance, whose cfg has no URL yet, does not take the cached token: it
            // loads its configuration and logs in here.
            var fenretixConnectDadosConexao = new FenretixConnect();

            // Carrega a configuração.
            Task.Run(async () => // Envolve a chamada async em um Task.Run
            {
                // Wait blocks until LoadConfigAsync, which receives cfg and osmCnv, finishes; an
                // exception inside it surfaces from Wait wrapped in an AggregateException.
                await fenretixConnectDadosConexao.LoadConfigAsync(_serviceScopeFactory, "RESFENRETIX", cfg, osmCnv);
            }).Wait();

            // Without a base URL no endpoint can be built, so the method stops before any request.
            if (cfg.url.IsNullOrEmpty())
                return false;

            // The login body is built by serializing cfg, reading that JSON back into a new
            // Autenticacao and serializing the copy again into doc, so it carries cfg's public
            // properties.
            string json = System.Text.Json.JsonSerializer.Serialize(cfg);

            var options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
            var document = System.Text.Json.JsonSerializer.Deserialize<Autenticacao>(json, options);

            try
            {


                var doc = System.Text.Json.JsonSerializer.Serialize(document);

                string urlAuth = cfg.url + "/api/v1/auth";



                var request = new HttpRequestMessage
                {
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(urlAuth),
                    Content = new StringContent(doc, Encoding.UTF8, "application/json")
                };

                // Login is the only call that sends the API key; every other request sends the
                // cached token as Bearer.
                request.Headers.Add("x-api-key", cfg.key);

                HttpResponseMessage response = _httpClient.Send(request);

                // The debug header may be absent; the value is then null.
                string value = response.Headers.TryGetValues("x-debug-id", out var debugIds) ? debugIds.FirstOrDefault() : null;

                if (response.IsSuccessStatusCode)
                {
                    _logger.LogInformation("Conectado com sucesso para: " + urlAuth);

                    // .Result blocks until the body is read. The body is expected to be a JSON
                    // object with an access_token string.
                    var responseContent = response.Content.ReadAsStringAsync().Result;

                    using (var jsonDocument = System.Text.Json.JsonDocument.Parse(responseContent))
                    {
                        // GetProperty throws KeyNotFoundException if access_token is absent, and
                        // the catch below handles only HttpRequestException.
                        var accessTokenElement = jsonDocument.RootElement.GetProperty("access_token");
                        // Stored in the static field, so the new token replaces the old one for
                        // all instances at once, even before its expiry is set.
                        _accessToken = accessTokenElement.GetString();

                        // When the token is null or empty, the expiry is left as it was and the
                        // method still returns true. The next cache check then fails on the empty
                        // token and logs in again.
                        if (!string.IsNullOrEmpty(_accessToken))
                        {
                            var handler = new JwtSecurityTokenHandler();
                            // The as cast gives null when the token read is not a
                            // JwtSecurityToken, which sends control to the short-expiry branch.
                            var jsonToken = handler.ReadToken(_accessToken) as JwtSecurityToken;

                            if (jsonToken != null)
                            {
                                // ValidTo is in UTC, matching the UtcNow comparison in the cache
                                // check.
                                _tokenExpiration = jsonToken.ValidTo; // A data de expiração está aqui!
                                _logger.LogInformation($"Novo token JWT obtido. Expira em: {_tokenExpiration.ToLocalTime()}");
                            }
                            else
                            {
                                // This equals ExpirationBuffer, so a later cache check compares
                                // this expiry against an even later now plus 5 minutes and fails.
                                // For example, a token set at 10:00 expires at 10:05, and at
                                // 10:00:01 the check 10:05 > 10:05:01 is false.
                                _tokenExpiration = DateTime.UtcNow.AddMinutes(5); // Expiração curta para lidar com falhas se o JWT não for lido de forma fácil            
                                _logger.LogWarning("Não foi possível ler o JWT para extrair a expiração. Definindo expiração curta.");
                            }
                        }
                    }

                }
                else
                {
                    var responseBody = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    // The failed login is recorded with status E, zero order and patient numbers
                    // and no hspNum. The sent content is the status name, '-' and the body, for
                    // example Unauthorized'-'{...}, and the message is the HTTP method and URL.
                    _logger.LogError($"Falha ao conectar. Código de status: {response.StatusCode}, Resposta: {responseBody}");

                    //Gerar Log Nwa
                    gerarNwaResFenreTixice(
                    "RAC - Erro Autenticar Api RES-Fenretix",
                    response.StatusCode.ToString() + "'-'" + responseBody,
                    "RAC - AUTENTICACAO - RETORNO",
                    responseBody,
                    urlAuth,
                    "INTEGRACAO FenreTixice WORKER RAC ",
                    0,
                    0,
                    request.Method + " " + request.RequestUri,
                    "E",
                    0,
                    null
                    );

                    return false;
                }

            }
            catch (HttpRequestException httpEx)
            {
                // Transport failures only reach the logger: unlike a non-success status, nothing
                // is sent to ILogNwaRspService.
                _logger.LogError($"Erro na requisição HTTP: " + httpEx.Message);

                return false;
            }

            return true;

        }

        /// <summary>
        /// Needs cfg.url and the token from an earlier Autenticar on this instance. Returns the raw
        /// body on a success status, and an empty string on any other status or on
        /// HttpRequestException; nothing is sent to ILogNwaRspService.
        /// </summary>
        public string BuscaTemplates()
        {
            string urlTemplates = cfg.url + "/api/v1/fhir/templates";

            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(urlTemplates),
            };

            request.Headers.Add("Authorization", "Bearer " + _accessToken);

            try
            {
                HttpResponseMessage response = _httpClient.Send(request);

                // The debug header may be absent; the value is then null.
                string value = response.Headers.TryGetValues("x-debug-id", out var debugIds) ? debugIds.FirstOrDefault() : null;

                if (response.IsSuccessStatusCode)
                {
                    _logger.LogInformation("Templates recuperados com sucesso para: " + urlTemplates);
                    var responseContent = response.Content.ReadAsStringAsync().Result;

                    return responseContent;
                }
                else
                {
                    var responseBody = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    _logger.LogError($"Falha ao conectar. Código de status: {response.StatusCode}, Resposta: {responseBody}");

                    return "";
                }
            }
            catch (HttpRequestException httpEx)
            {
                _logger.LogError($"Erro na requisição HTTP: " + httpEx.Message);

                return "";
            }
        }

        /// <summary>
        /// Expects a root object with a templates array whose items have string name and id. Names
        /// are compared ordinally, ignoring case, and the first match wins. For example, templates
        /// [{"name":"RAC A","id":"a1"}] with templateName "rac a" gives "a1"; when nothing matches,
        /// the result is null.
        /// </summary>
        public string RetornaIdTemplate(string jsonTemplate, string templateName)
        {

            string templateId = null;

            // Parse throws on the empty string that BuscaTemplates returns on failure, and
            // GetProperty throws KeyNotFoundException when templates, name or a matched id is
            // missing; neither is caught here.
            using (JsonDocument doc = JsonDocument.Parse(jsonTemplate))
            {
                foreach (JsonElement template in doc.RootElement.GetProperty("templates").EnumerateArray())
                {
                    string name = template.GetProperty("name").GetString();

                    if (string.Equals(name, templateName, StringComparison.OrdinalIgnoreCase))
                    {
                        // GetString creates a new string, so the id stays valid after the using
                        // block disposes the document.
                        templateId = template.GetProperty("id").GetString();
                        break;
                    }
                }
            }

            return templateId;
        }

        /// <summary>
        /// Fetches one template's variables, inserting idTemplate into the path as given; it needs
        /// cfg.url and the token from Autenticar. Returns the body on success and an empty string
        /// otherwise, with failures only logged.
        /// </summary>
        public string BuscaVariaveisTemplates(string idTemplate)
        {
            string urlTemplates = cfg.url + "/api/v1/fhir/templates/" + idTemplate + "/variables";

            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Get,
                RequestUri = new Uri(urlTemplates),
            };

            request.Headers.Add("Authorization", "Bearer " + _accessToken);

            try
            {
                HttpResponseMessage response = _httpClient.Send(request);

                string value = response.Headers.TryGetValues("x-debug-id", out var debugIds) ? debugIds.FirstOrDefault() : null;

                if (response.IsSuccessStatusCode)
                {
                    _logger.LogInformation("Templates recuperados com sucesso para: " + urlTemplates);
                    var responseContent = response.Content.ReadAsStringAsync().Result;

                    return responseContent;
                }
                else
                {
                    var responseBody = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    _logger.LogError($"Falha ao conectar. Código de status: {response.StatusCode}, Resposta: {responseBody}");

                    return "";
                }
            }
            catch (HttpRequestException httpEx)
            {
                _logger.LogError($"Erro na requisição HTTP: " + httpEx.Message);

                return "";
            }
        }

        /// <summary>
        /// Serializes the payload with default options, so the JSON property names match the C#
        /// names, then posts it to the template's execute endpoint. Returns the response body, or
        /// an empty string on failure. Every HTTP reply, success or not, is recorded with osmSerie,
        /// osmNumero and pacReg and no hspNum; an HttpRequestException is only logged.
        /// </summary>
        public string ExecutaTemplateAssistencial(string idTemplate, OsmAssitencialFenretixEnvio osmAssistencialFenretixEnvio , short? osmSerie , int? osmNumero, int pacReg)
        {


            string json = System.Text.Json.JsonSerializer.Serialize(osmAssistencialFenretixEnvio);

            _logger.LogInformation("Enviando RAC Assistencial: {json}", json);

            string urlTemplates = cfg.url + "api/v1/fhir/templates/" + idTemplate + "/execute";

            StringContent content = new StringContent(json, Encoding.UTF8, "application/json");

            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(urlTemplates),
                Content = content
            };

            request.Headers.Add("Authorization", "Bearer " + _accessToken);

            try
            {
                HttpResponseMessage response = _httpClient.Send(request);

                string value = response.Headers.TryGetValues("x-debug-id", out var debugIds) ? debugIds.FirstOrDefault() : null;

                if (response.IsSuccessStatusCode)
                {
                    _logger.LogInformation("Templates recuperados com sucesso para: " + urlTemplates);
                    // Send buffers the body by default, so the second read in the record call
                    // below returns the same text as this one.
                    string responseResultRacAssistencial = response.Content.ReadAsStringAsync().Result;

                    gerarNwaResFenreTixice(
                    "RAC - ASSISTENCIAL",
                    json,
                    "RAC - ASSISTENCIAL - RETORNO",
                    response.Content.ReadAsStringAsync().GetAwaiter().GetResult(),
                    urlTemplates,
                    "INTEGRACAO FenreTixice WORKER RAC ASSISTENCIAL",
                    osmSerie,
                    osmNumero,
                    "RAC enviado com SUCESSO",
                    "P",
                    pacReg,
                    null
                    );

                    return responseResultRacAssistencial;
                }
                else
                {
                    var responseBody = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    _logger.LogError($"Falha ao conectar. Código de status: {response.StatusCode}, Resposta: {responseBody}");

                    var validaMensagem = "";
                    var validaStatusCode = "";

                    // The enum name InternalServerError means status 500, which gets a fixed retry
                    // message instead of parsed diagnostics.
                    if (response.StatusCode.ToString().Equals("InternalServerError"))
                    {
                        validaStatusCode = response.StatusCode.ToString();

                        validaMensagem = "RAC Assistencial enviado com ERRO - Erro 500 no Servidor FenreTix Tente Novamente";
                    }
                    else
                    {
                        // For example, a 400 body {"issue":[{"diagnostics":"campo obrigatório"}]}
                        // gives the message "RAC enviado com ERRO - campo obrigatório".
                        validaStatusCode = ExtrairMensagemErro(responseBody);
                        validaMensagem = "RAC enviado com ERRO - " + validaStatusCode;
                    }

                    gerarNwaResFenreTixice(
                    "RAC - ASSISTENCIAL",
                    json,
                    "RAC - ASSISTENCIAL - RETORNO",
                    responseBody,
                    urlTemplates,
                    "INTEGRACAO FenreTixice WORKER RAC ASSISTENCIAL",
                    osmSerie,
                    osmNumero,
                    validaMensagem,
                    "E",
                    pacReg,
                    null
                    );

                    return "";
                }
            }
            catch (HttpRequestException httpEx)
            {
                _logger.LogError($"Erro na requisição HTTP: " + httpEx.Message);

                return "";
            }
        }

        /// <summary>
        /// Same flow and messages as ExecutaTemplateAssistencial, but the records carry hspNum and
        /// a null order series and number, which gerarNwaResFenreTixice turns into 0.
        /// </summary>
        public string ExecutaTemplateAmbulatorial(string idTemplate, HspAmbulatorialFenretixEnvio hspAmbulatorialFenretixEnvio, short? hspNum , int pacReg)
        {
            string json = System.Text.Json.JsonSerializer.Serialize(hspAmbulatorialFenretixEnvio);

            _logger.LogInformation("Enviando RAC Ambulatorial: {json}", json);

            string urlTemplates = cfg.url + "api/v1/fhir/templates/" + idTemplate + "/execute";

            StringContent content = new StringContent(json, Encoding.UTF8, "application/json");

            var request = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(urlTemplates),
                Content = content
            };

            request.Headers.Add("Authorization", "Bearer " + _accessToken);

            try
            {
                HttpResponseMessage response = _httpClient.Send(request);

                string value = response.Headers.TryGetValues("x-debug-id", out var debugIds) ? debugIds.FirstOrDefault() : null;

                if (response.IsSuccessStatusCode)
                {
                    _logger.LogInformation("Templates recuperados com sucesso para: " + urlTemplates);
                    string responseResultRacAmbulatorial = response.Content.ReadAsStringAsync().Result;

                    gerarNwaResFenreTixice(
                    "RAC - Ambulatorial",
                    json,
                    "RAC - Ambulatorial - RETORNO",
                    response.Content.ReadAsStringAsync().GetAwaiter().GetResult(),
                    urlTemplates,
                    "INTEGRACAO FenreTixice WORKER RAC Ambulatorial",
                    null,
                    null,
                    "RAC enviado com SUCESSO",
                    "P",
                    pacReg,
                    hspNum
                    );

                    return responseResultRacAmbulatorial;
                }
                else
                {
                    var responseBody = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    _logger.LogError($"Falha ao conectar. Código de status: {response.StatusCode}, Resposta: {responseBody}");

                    var validaMensagem = "";
                    var validaStatusCode = "";

                    if (response.StatusCode.ToString().Equals("InternalServerError"))
                    {
                        validaStatusCode = response.StatusCode.ToString();

                        validaMensagem = "RAC Ambulatorial enviado com ERRO - Erro 500 no Servidor FenreTix Tente Novamente";
                    }
                    else
                    {
                        validaStatusCode = ExtrairMensagemErro(responseBody);
                        validaMensagem = "RAC enviado com ERRO - " + validaStatusCode;
                    }

                    gerarNwaResFenreTixice(
                    "RAC - Ambulatorial",
                    json,
                    "RAC - Ambulatorial - RETORNO",
                    responseBody,
                    urlTemplates,
                    "INTEGRACAO FenreTixice WORKER RAC Ambulatorial",
                    null,
                    null,
                    validaMensagem,
                    "E",
                    pacReg,
                    hspNum
                    );

                    return "";
                }
            }
            catch (HttpRequestException httpEx)
            {
                _logger.LogError($"Erro na requisição HTTP: " + httpEx.Message);

                return "";
            }
        }

        // Método auxiliar para extrair mensagem de erro do JSON
        private string ExtrairMensagemErro(string responseContent)
        {
            // Looks for the first issue's diagnostics text under ipes_response.data, then at the
            // root. Otherwise it returns the body cut to 200 characters plus "...", so a
            // 250-character body becomes 203 characters. Only the first issue is read; if it has
            // no diagnostics, the next path is tried.
            try
            {
                // Parse throws on invalid JSON, and TryGetProperty throws
                // InvalidOperationException when the root is not an object; the catch below turns
                // both into the truncated body.
                using (var jsonDocument = JsonDocument.Parse(responseContent))
                {
                    var root = jsonDocument.RootElement;

                    // Tenta extrair de ipes_response.data.issue[0].diagnostics
                    if (root.TryGetProperty("ipes_response", out var ipesResponse) &&
                        ipesResponse.TryGetProperty("data", out var data) &&
                        data.TryGetProperty("issue", out var issueArray) &&
                        issueArray.ValueKind == JsonValueKind.Array &&
                        issueArray.GetArrayLength() > 0)
                    {
                        var firstIssue = issueArray.EnumerateArray().First();
                        if (firstIssue.TryGetProperty("diagnostics", out var diagnostics))
                        {
                            // A JSON null diagnostics returns null, giving a message that ends
                            // right after the dash; a non-string value throws and falls to the
                            // catch.
                            return diagnostics.GetString();
                        }
                    }

                    // Tenta extrair diretamente de issue[0].diagnostics
                    if (root.TryGetProperty("issue", out var directIssueArray) &&
                        directIssueArray.ValueKind == JsonValueKind.Array &&
                        directIssueArray.GetArrayLength() > 0)
                    {
                        var firstIssue = directIssueArray.EnumerateArray().First();
                        if (firstIssue.TryGetProperty("diagnostics", out var diagnostics))
                        {
                            return diagnostics.GetString();
                        }
                    }

                    // Se não encontrar, retorna o conteúdo (limitado a 200 caracteres)
                    return responseContent.Length > 200 ? responseContent.Substring(0, 200) + "..." : responseContent;
                }
            }
            catch
            {
                // Se não conseguir parsear o JSON, retorna o conteúdo (limitado a 200 caracteres)
                return responseContent.Length > 200 ? responseContent.Substring(0, 200) + "..." : responseContent;
            }
        }

        /// <summary>
        /// Forwards one outcome to ILogNwaRspService, turning a null osmSerie or osmNumero into 0;
        /// callers pass status P for a success reply and E for a failed one. Any exception is
        /// caught and only logged, so a failed record never changes what the calling method
        /// returns.
        /// </summary>
        private void gerarNwaResFenreTixice(string descricaoEnvio, string conteudoEnvio, string descricaoRetorno, string conteudoRetorno, string url, string nomeMetodo, short? osmSerie, int? osmNumero, string mensagem, string status, int pacReg, short? hspNum)
        {
            try
            {
                _logNwaRspService.GerarLogs(
                    descricaoEnvio,
                    conteudoEnvio,
                    descricaoRetorno,
                    conteudoRetorno,
                    url,
                    nomeMetodo,
                    osmSerie ?? 0,
                    osmNumero ?? 0,
                    mensagem,
                    status,
                    pacReg,
                    hspNum
                );

                _logger.LogInformation("NWA e LWL inseridos com sucesso. Descrição: " + nomeMetodo);
            }
            catch (Exception ex)
            {
                _logger.LogError("Erro ao inserir NWA e LWL. Descrição: " + nomeMetodo + ", Exceção: " + ex.Message);
            }
        }
    }
}
