// Stand-in da API de registros clínicos RES Fenretix, que não existe aqui: serve só o que o
// FhirService do worker chama (login, lista de templates, variáveis de um template e execução de um
// template), em 127.0.0.1 na porta de appsettings.json. Não é a API real.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.IdentityModel.Tokens;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var config = app.Configuration.GetSection("ApiFenretix");
var chaveAssinatura = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(config["chaveAssinatura"]!));
var templates = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, config["arquivoTemplates"]!)))!.AsArray();
var tokens = new JwtSecurityTokenHandler();

JsonNode? BuscarTemplate(string id) => templates.FirstOrDefault(t => (string?)t!["id"] == id);

IResult Erro(int status, string diagnostico) =>
    Results.Json(new { issue = new[] { new { diagnostics = diagnostico } } }, statusCode: status);

// Só aceita o token assinado aqui e ainda dentro da validade.
bool TokenValido(HttpRequest request)
{
    var autorizacao = request.Headers.Authorization.ToString();
    if (!autorizacao.StartsWith("Bearer ")) return false;
    try
    {
        tokens.ValidateToken(autorizacao["Bearer ".Length..], new TokenValidationParameters
        {
            ValidateIssuer = false,
            ValidateAudience = false,
            IssuerSigningKey = chaveAssinatura,
            ClockSkew = TimeSpan.Zero
        }, out _);
        return true;
    }
    catch (Exception)
    {
        return false;
    }
}

// Toda resposta leva x-debug-id, e o login chega como //api/v1/auth (URL_GENERICA termina em "/").
app.Use(async (context, next) =>
{
    context.Response.Headers["x-debug-id"] = Guid.NewGuid().ToString("N");
    while (context.Request.Path.Value!.StartsWith("//"))
        context.Request.Path = new PathString(context.Request.Path.Value[1..]);
    await next();
});
app.UseRouting();

app.MapPost("/api/v1/auth", async (HttpRequest request) =>
{
    if (request.Headers["x-api-key"] != config["chave"])
        return Erro(401, "x-api-key inválida");

    var corpo = await JsonNode.ParseAsync(request.Body);
    var token = tokens.CreateJwtSecurityToken(
        subject: new ClaimsIdentity(new[] { new Claim("client_key", (string?)corpo?["client_key"] ?? "") }),
        expires: DateTime.UtcNow.AddMinutes(int.Parse(config["minutosToken"]!)),
        signingCredentials: new SigningCredentials(chaveAssinatura, SecurityAlgorithms.HmacSha256));
    return Results.Json(new { access_token = tokens.WriteToken(token) });
});

app.MapGet("/api/v1/fhir/templates", (HttpRequest request) =>
{
    if (!TokenValido(request)) return Erro(401, "token inválido ou expirado");
    return Results.Json(new { templates = templates.Select(t => new { id = (string?)t!["id"], name = (string?)t["name"] }) });
});

app.MapGet("/api/v1/fhir/templates/{id}/variables", (string id, HttpRequest request) =>
{
    if (!TokenValido(request)) return Erro(401, "token inválido ou expirado");
    var template = BuscarTemplate(id);
    if (template == null) return Erro(404, "template não encontrado: " + id);
    return Results.Json(new { variables = template["variables"]!.AsArray().Select(v => (string?)v) });
});

// Aceita o registro quando toda variável declarada pelo template vem presente e não nula.
app.MapPost("/api/v1/fhir/templates/{id}/execute", async (string id, HttpRequest request) =>
{
    if (!TokenValido(request)) return Erro(401, "token inválido ou expirado");
    var template = BuscarTemplate(id);
    if (template == null) return Erro(404, "template não encontrado: " + id);

    var variaveis = (await JsonNode.ParseAsync(request.Body))?["variables"] as JsonObject;
    var faltando = template["variables"]!.AsArray().Select(v => (string)v!)
        .FirstOrDefault(nome => variaveis == null || variaveis[nome] == null);
    if (faltando != null)
        return Results.Json(new { ipes_response = new { data = new { issue = new[] { new { diagnostics = "variável ausente: " + faltando } } } } },
            statusCode: StatusCodes.Status422UnprocessableEntity);

    return Results.Json(new { id = Guid.NewGuid().ToString(), template = id, variables = variaveis!.Count });
});

app.Run();
