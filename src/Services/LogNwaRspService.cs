/*
 * Records each request and response exchange. GerarLogs stores the outgoing and incoming payloads
 * as two NWA rows, each with an id taken from the NWA counter in the cnt table. It then inserts or
 * updates one res_fenretix row that links both ids with a status and a message. When hspNum is
 * non-null the row is keyed by patient and rsp_hsp; otherwise it is keyed by patient and exam
 * order series and number. Each step resolves its own DbContext from a new scope, catches
 * exceptions from its database work, and reports failure as 0 or false.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using worker_rac.Context;
using worker_rac.Entity;
using worker_rac.Interface;

namespace worker_rac.Services
{
    /// <summary>
    /// Persists exchange messages into NWA and records one res_fenretix row per patient, exam order
    /// or outpatient visit. Each public method opens its own DI scope, so every call gets a fresh
    /// context and nothing spans a shared transaction.
    /// </summary>
    public class LogNwaRspService : ILogNwaRspService
    {
        /// <summary>
        /// Receives the success and error messages for the counter, rsp_num and res_fenretix steps;
        /// GerarNwa writes its error to the console instead.
        /// </summary>
        private readonly ILogger<LogNwaRspService> _logger;
        /// <summary>
        /// Used to open a new scope in every method, so each step resolves its own NwaDb, CntDb or
        /// ResFenreTixDb and saves on its own.
        /// </summary>
        private readonly IServiceScopeFactory _serviceScopeFactory;
        /// <summary>
        /// Static, so a single lock object is shared by every instance of the service in this
        /// process. It only covers callers that enter through GerarLogs; direct calls to the other
        /// public methods take no lock.
        /// </summary>
        private static readonly object _travaRegistro = new object();

        /// <summary>
        /// Both dependencies are kept as given; no database work happens until a Gerar method runs.
        /// </summary>
        public LogNwaRspService(ILogger<LogNwaRspService> logger, IServiceScopeFactory serviceScopeFactory)
        {
            // Stored for the counter, rsp_num and res_fenretix methods, which log through it.
            _logger = logger;
            // Kept instead of injected contexts so every call creates and disposes its own scope.
            _serviceScopeFactory = serviceScopeFactory;
        }

        /// <summary>
        /// Returns true only when both NWA rows were stored and the res_fenretix write reported
        /// affected rows. The whole recording runs under one lock shared by both integrations, so
        /// two sends never take the same NWA id or rsp_num. A failed envio insert does not stop
        /// the retorno insert.
        /// </summary>
        public bool GerarLogs(
            string descricaoEnvio,
            string conteudoEnvio,
            string descricaoRetorno,
            string conteudoRetorno,
            string url,
            string nomeMetodo,
            short? osmSerie,
            int? osmNumero,
            string mensagem,
            string status,
            int pacReg,
            short? hspNum = null)
        {
            // Holding the lock across all steps keeps the counter read-then-update and the
            // MAX(rsp_num)+1 read from interleaving with another GerarLogs call, since neither
            // step reserves its value in the database before writing.
            lock (_travaRegistro)
            {

                    //Gerar NWA para envio
                    int nwaEnvioId = GerarNwa(
                                descricaoEnvio,
                                conteudoEnvio);

                    //Gerar NWA para retorno
                    int nwaRetornoId = GerarNwa(
                                descricaoRetorno,
                                conteudoRetorno);
                //Gerar RESFENRETIX
                if (nwaEnvioId > 0 && nwaRetornoId > 0)
                {
                    // A non-null hspNum selects the outpatient variant, keyed by rsp_hsp, with
                    // null order fields. Otherwise the order series and number become the key and
                    // rsp_hsp and rsp_cth stay null. Both paths pass perfil "R".
                    if (hspNum != null)
                        return GerarResFenreTixAmbulatorial(
                            pacReg,
                            hspNum,
                            null,
                            null,
                            null,
                            nwaEnvioId,
                            nwaRetornoId,
                            mensagem,
                            status,
                            "R");

                    // The osmSerie and osmNumero values pass through unchanged, so null values
                    // match or create rows whose order columns are NULL.
                    return GerarResFenreTix(
                        pacReg,
                        null,
                        null,
                        osmSerie,
                        osmNumero,
                        nwaEnvioId,
                        nwaRetornoId,
                        mensagem,
                        status,
                        "R"
                        );
                }
                // Reached when either GerarNwa call returned 0. An NWA row that was stored by the
                // other call stays in the table with no res_fenretix row pointing to it.
                return false;

            }
        }

        /// <summary>
        /// Returns the new NwaId, or 0 when the counter gives no id or the insert throws. GerarLogs
        /// treats 0 as failure and skips res_fenretix.
        /// </summary>
        public int GerarNwa(
            string descricao,
            string conteudo)
        {
            // The catch covers scope creation, the counter call and SaveChanges, so no exception
            // leaves this method.
            try
            {
                // The scope owns the NwaDb and disposes it when the block ends, after SaveChanges
                // has run.
                using (var scope = _serviceScopeFactory.CreateScope())
                {
                    // Resolved before the counter call, but the counter uses a separate CntDb in
                    // its own scope, so the two writes are not in one transaction.
                    var nwaDb = scope.ServiceProvider.GetRequiredService<NwaDb>();
                    // The counter increment is saved before the NWA row is added. If SaveChanges
                    // below fails, the counter stays advanced and that id is never used.
                    int proximoId = GerarProximoId("NWA", 0);
                    // Sem id do contador nada é inserido.
                    if (proximoId == 0)
                        return 0;
                    // NwaId is set explicitly from the counter, so the key comes from cnt and not
                    // from the database.
                    var novoRegistro = new Entity.Nwa
                    {
                        NwaId = proximoId,
                        NwaDescricao = descricao,
                        NwaXml = conteudo
                    };

                    // Adiciona o novo registro ao DbSet
                    nwaDb.Nwa.Add(novoRegistro);

                    // Persiste as alterações no banco
                    nwaDb.SaveChanges();

                    // Only reached after SaveChanges succeeded, so the id returned is that of a
                    // stored row.
                    return proximoId;
                }
            }
            catch (Exception ex)
            {
                // Only ex.Message is printed; the inner exception and stack trace are not logged.
                Console.WriteLine("Erro ao inserir em NWA: " + ex.Message);
                // 0 is used as the failure value because counter ids start above 0; see
                // GerarProximoId.
                return 0;
            }
        }


        /// <summary>
        /// Read-then-update counter: reads Numero for (Tipo, Serie), adds 1 and writes it back.
        /// Example: stored 41 gives 42. GerarLogs calls it under its lock. Returns 0 when no
        /// counter row exists or on error.
        /// </summary>
        public int GerarProximoId(string cntTipo, int cntSerie)
        {
            // The CntDb is resolved outside the try, so only the query and save steps below are
            // covered by the catch.
            using (var scope = _serviceScopeFactory.CreateScope())
            {
                // A separate context from the caller's, so the SaveChanges below commits the
                // counter at once.
                var cntDb = scope.ServiceProvider.GetRequiredService<CntDb>();
                // Holds the incremented value; it only becomes the result when the matching row is
                // found and saved.
                int novoContador = 0;

                // Both the read and the update go through EF Core change tracking on the same
                // context.
                try
                {
                    // Obter o maior contador atual
                    int maiorContador = cntDb.Cnts
                        .Where(c => c.Tipo == cntTipo && c.Serie == cntSerie)
                        .Select(c => c.Numero)
                        .FirstOrDefault() ?? 0;

                    // Incrementar o maior contador
                    novoContador = maiorContador + 1;

                    // Atualizar o registro na tabela
                    var registro = cntDb.Cnts
                        .FirstOrDefault(c => c.Tipo == cntTipo && c.Serie == cntSerie && c.Numero == maiorContador);

                    // The row is looked up again by the value just read. With no counter row the
                    // read gave 0, and this finds nothing unless a row stores Numero 0; a row with
                    // a NULL Numero is not matched either.
                    if (registro != null)
                    {
                        // The tracked entity is changed in place, so SaveChanges issues an UPDATE
                        // of Numero only.
                        registro.Numero = novoContador;
                        // Persistir a alteração
                        cntDb.SaveChanges();
                        // Example: a stored Numero of 41 is saved as 42 and 42 is returned.
                        return novoContador;
                    }
                    else
                    {
                        // Falls through to return 0, which GerarNwa turns into a skipped insert.
                        _logger.LogError($"Registro não encontrado para cntTipo: {cntTipo}, cntSerie: {cntSerie}");
                    }
                }
                catch (Exception ex)
                {
                    // Logar todas as exceções e retornar 0 em caso de erro
                    _logger.LogError($"Erro em gerarProximoId para cntTipo: {cntTipo}, cntSerie: {cntSerie}. Exceção: {ex.Message}");
                }

                // Retornar 0 em caso de qualquer erro ou ausência de dados
                return 0;
            }
        }


        /// <summary>
        /// Upsert keyed by patient and exam order. An existing match is overwritten with the new
        /// status, message, NWA ids and timestamps; otherwise a row is inserted with the next
        /// rsp_num. Returns true only when the SQL reports affected rows.
        /// </summary>
        public bool GerarResFenreTix(
            int rspPac,
            short? rspHsp,
            int? rspCth,
            short? osmSerie,
            int? osmNumero,
            int? nwaIdEnvio,
            int? nwaIdRetorno,
            string mensagem,
            string status,
            string perfil)
        {
            // Gerar o timestamp apenas uma vez para o bloco try
            DateTime dataHoraAtual = DateTime.Now;

            // Any exception from the query, the rsp_num call or either SQL statement ends here as
            // false.
            try
            {
                // GerarProximoRspNum opens another scope of its own, so the rsp_num read and this
                // insert do not share a context.
                using (var scope = _serviceScopeFactory.CreateScope())
                {
                    // Raw SQL is used for both writes, so nothing is tracked or saved through
                    // SaveChanges on this context.
                    var resFenreTixDb = scope.ServiceProvider.GetRequiredService<ResFenreTixDb>();

                    // Verificar se já existe um registro com os mesmos valores de rspPac e osmSerie e osmNumero
                    bool existe = resFenreTixDb.ResFenreTixs.Any(r =>
                        r.RspPac == rspPac &&
                        r.RspOsmSerie == osmSerie &&
                        r.RspOsmNum == osmNumero);

                    // The LINQ check above treats null as equal to NULL, so the UPDATE below
                    // matches a NULL osmSerie or osmNumero the same way.
                    if (existe)
                    {
                        // Atualizar o registro existente
                        var sql = @"UPDATE res_fenretix 
                      SET rsp_dthr = @dataHoraAtual,
                          rsp_dthr_geracao = @dataHoraAtual,
                          rsp_dthr_envio = @dataHoraAtual,
                          rsp_status = @status,
                          rsp_mensagem = @mensagem,
                          rsp_nwa_id_envio = @nwaIdEnvio,
                          rsp_nwa_id_retorno = @nwaIdRetorno,
                          rsp_usr_login = 'ALNORA',
                          rsp_perfil = @perfil
                      WHERE rsp_pac = @rspPac 
                        AND (rsp_osm_serie = @osmSerie OR (rsp_osm_serie IS NULL AND @osmSerie IS NULL)) 
                        AND (rsp_osm_num = @osmNumero OR (rsp_osm_num IS NULL AND @osmNumero IS NULL))";

                        // ExecuteSqlRaw returns the affected-row count. A null parameter must be
                        // sent as DBNull.Value for SQL Server to receive NULL. If several rows
                        // share the same patient and order, all of them are updated.
                        int linhasAfetadas = resFenreTixDb.Database.ExecuteSqlRaw(sql,
                            new SqlParameter("@dataHoraAtual", dataHoraAtual),
                            new SqlParameter("@status", (object)status ?? DBNull.Value),
                            new SqlParameter("@mensagem", (object)mensagem ?? DBNull.Value),
                            new SqlParameter("@nwaIdEnvio", (object)nwaIdEnvio ?? DBNull.Value),
                            new SqlParameter("@nwaIdRetorno", (object)nwaIdRetorno ?? DBNull.Value),
                            new SqlParameter("@perfil", (object)perfil ?? DBNull.Value),
                            new SqlParameter("@rspPac", rspPac),
                            new SqlParameter("@osmSerie", (object)osmSerie ?? DBNull.Value),
                            new SqlParameter("@osmNumero", (object)osmNumero ?? DBNull.Value)
                        );

                        // Zero rows is possible if the row was removed between the Any check and
                        // this UPDATE.
                        if (linhasAfetadas > 0)
                        {
                            // Only the key values are logged, not the message or the status.
                            _logger.LogInformation($"Registro atualizado com sucesso em res_fenretix: " +
                                                   $"rsp_pac={rspPac}, osm_serie={osmSerie}, osm_num={osmNumero}");
                            // True covers both the updated row and the NWA ids now linked to it.
                            return true;
                        }
                        else
                        {
                            // Logged as an error while the method still returns normally with
                            // false.
                            _logger.LogError($"Falha ao atualizar registro em res_fenretix: " +
                                             $"rsp_pac={rspPac}, osm_serie={osmSerie}, osm_num={osmNumero}");
                            // GerarLogs passes this false straight back to its caller.
                            return false;
                        }
                    }
                    else
                    {
                        // Gerar o próximo rsp_num para o rsp_pac
                        int novoRspNum = GerarProximoRspNum(rspPac);

                        // GerarProximoRspNum returns 0 on error.
                        if (novoRspNum <= 0)
                        {
                            // Nothing is inserted; the NWA rows already stored keep no link to
                            // res_fenretix.
                            _logger.LogError($"Falha ao gerar próximo rsp_num para rsp_pac: {rspPac}");
                            // Returns before any SQL runs, so no res_fenretix row is created for
                            // this exchange.
                            return false;
                        }

                        // Inserir o novo registro
                        var sqlCommand = @"INSERT INTO res_fenretix 
                        (rsp_pac, rsp_num, rsp_hsp, rsp_cth, rsp_osm_serie, rsp_osm_num, rsp_dthr, 
                         rsp_dthr_geracao, rsp_dthr_envio, rsp_status, rsp_mensagem, rsp_usr_login, 
                         rsp_nwa_id_envio, rsp_nwa_id_retorno, rsp_ntentativa, rsp_dthr_reenvio, rsp_perfil) 
                        VALUES 
                        (@rspPac, @rspNum, @rspHsp, @rspCth, @osmSerie, @osmNumero, @dataHoraAtual, 
                         @dataHoraAtual, NULL, @status, @mensagem, 'ALNORA', 
                         @nwaIdEnvio, @nwaIdRetorno, 0, NULL, @perfil)";

                        // New rows start with rsp_ntentativa 0, a NULL rsp_dthr_reenvio and a NULL
                        // rsp_dthr_envio. The UPDATE path, in contrast, sets rsp_dthr_envio to the
                        // timestamp.
                        int linhasAfetadas = resFenreTixDb.Database.ExecuteSqlRaw(sqlCommand,
                            new SqlParameter("@rspPac", rspPac),
                            new SqlParameter("@rspNum", novoRspNum),
                            new SqlParameter("@rspHsp", (object)rspHsp ?? DBNull.Value),
                            new SqlParameter("@rspCth", (object)rspCth ?? DBNull.Value),
                            new SqlParameter("@osmSerie", (object)osmSerie ?? DBNull.Value),
                            new SqlParameter("@osmNumero", (object)osmNumero ?? DBNull.Value),
                            new SqlParameter("@dataHoraAtual", dataHoraAtual),
                            new SqlParameter("@status", (object)status ?? DBNull.Value),
                            new SqlParameter("@mensagem", (object)mensagem ?? DBNull.Value),
                            new SqlParameter("@nwaIdEnvio", (object)nwaIdEnvio ?? DBNull.Value),
                            new SqlParameter("@nwaIdRetorno", (object)nwaIdRetorno ?? DBNull.Value),
                            new SqlParameter("@perfil", (object)perfil ?? DBNull.Value)
                        );

                        // A plain INSERT affects one row, so a count of 0 here means nothing was
                        // stored.
                        if (linhasAfetadas > 0)
                        {
                            // rsp_num is logged so the new row can be found by its full key.
                            _logger.LogInformation($"Registro inserido com sucesso em res_fenretix: " +
                                                   $"rsp_pac={rspPac}, rsp_num={novoRspNum}");
                            // The inserted rsp_num is not returned; the caller only learns
                            // success.
                            return true;
                        }
                        else
                        {
                            // Unlike the update path, this message carries no key values.
                            _logger.LogError("Falha ao inserir registro em res_fenretix");
                            // Both NWA rows stay stored even though this returns false.
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message text is logged; the exception is not rethrown.
                _logger.LogError($"Erro ao inserir/atualizar registro em res_fenretix: {ex.Message}");
                // An exception and a zero-row result both come back to GerarLogs as false.
                return false;
            }
        }
        /// <summary>
        /// Same upsert as GerarResFenreTix, but keyed by patient and rsp_hsp instead of the order
        /// fields. A new row also sets rsp_dthr_envio to the timestamp instead of NULL.
        /// </summary>
        public bool GerarResFenreTixAmbulatorial(
            int rspPac,
            short? rspHsp,
            int? rspCth,
            short? osmSerie,
            int? osmNumero,
            int? nwaIdEnvio,
            int? nwaIdRetorno,
            string mensagem,
            string status,
            string perfil)
        {
            // Gerar o timestamp apenas uma vez para o bloco try
            DateTime dataHoraAtual = DateTime.Now;

            // Exceptions from any step below are logged and turned into false.
            try
            {
                // The scope is disposed after the SQL below has run.
                using (var scope = _serviceScopeFactory.CreateScope())
                {
                    // Any order fields passed in are written on insert but play no part in the
                    // match.
                    var resFenreTixDb = scope.ServiceProvider.GetRequiredService<ResFenreTixDb>();

                    // Verificar se já existe um registro com os mesmos valores de rspPac e rspHsp
                    bool existe = resFenreTixDb.ResFenreTixs.Any(r =>
                        r.RspPac == rspPac &&
                        r.RspHsp == rspHsp);

                    // The UPDATE below matches a NULL rspHsp the same way. GerarLogs only comes
                    // here with a non-null hspNum.
                    if (existe)
                    {
                        // Atualizar o registro existente
                        var sql = @"UPDATE res_fenretix 
                      SET rsp_dthr = @dataHoraAtual,
                          rsp_dthr_geracao = @dataHoraAtual,
                          rsp_dthr_envio = @dataHoraAtual,
                          rsp_status = @status,
                          rsp_mensagem = @mensagem,
                          rsp_nwa_id_envio = @nwaIdEnvio,
                          rsp_nwa_id_retorno = @nwaIdRetorno,
                          rsp_usr_login = 'ALNORA',
                          rsp_perfil = @perfil
                      WHERE rsp_pac = @rspPac 
                        AND (rsp_hsp = @rspHsp OR (rsp_hsp IS NULL AND @rspHsp IS NULL))";

                        // Every row for this patient with this rsp_hsp is updated, whatever its
                        // order series and number.
                        int linhasAfetadas = resFenreTixDb.Database.ExecuteSqlRaw(sql,
                            new SqlParameter("@dataHoraAtual", dataHoraAtual),
                            new SqlParameter("@status", (object)status ?? DBNull.Value),
                            new SqlParameter("@mensagem", (object)mensagem ?? DBNull.Value),
                            new SqlParameter("@nwaIdEnvio", (object)nwaIdEnvio ?? DBNull.Value),
                            new SqlParameter("@nwaIdRetorno", (object)nwaIdRetorno ?? DBNull.Value),
                            new SqlParameter("@perfil", (object)perfil ?? DBNull.Value),
                            new SqlParameter("@rspPac", rspPac),
                            new SqlParameter("@rspHsp", (object)rspHsp ?? DBNull.Value)
                        );

                        // Zero rows is possible if the matching row was removed after the Any
                        // check.
                        if (linhasAfetadas > 0)
                        {
                            _logger.LogInformation($"Registro atualizado com sucesso em res_fenretix: " +
                                                   $"rsp_pac={rspPac}, rsp_hsp={rspHsp}");
                            return true;
                        }
                        else
                        {
                            _logger.LogError($"Falha ao atualizar registro em res_fenretix: " +
                                             $"rsp_pac={rspPac}, rsp_hsp={rspHsp}");
                            return false;
                        }
                    }
                    else
                    {
                        // Gerar o próximo rsp_num para o rsp_pac
                        int novoRspNum = GerarProximoRspNum(rspPac);

                        // GerarProximoRspNum returns 0 on error, so any value of 0 or less stops
                        // the insert.
                        if (novoRspNum <= 0)
                        {
                            // Logged as an error; the NWA rows already stored are left as they
                            // are.
                            _logger.LogError($"Falha ao gerar próximo rsp_num para rsp_pac: {rspPac}");
                            // Returns before any SQL runs.
                            return false;
                        }

                        // Inserir o novo registro
                        var sqlCommand = @"INSERT INTO res_fenretix 
                        (rsp_pac, rsp_num, rsp_hsp, rsp_cth, rsp_osm_serie, rsp_osm_num, rsp_dthr, 
                         rsp_dthr_geracao, rsp_dthr_envio, rsp_status, rsp_mensagem, rsp_usr_login, 
                         rsp_nwa_id_envio, rsp_nwa_id_retorno, rsp_ntentativa, rsp_dthr_reenvio, rsp_perfil) 
                        VALUES 
                        (@rspPac, @rspNum, @rspHsp, @rspCth, @osmSerie, @osmNumero, @dataHoraAtual, 
                         @dataHoraAtual, @dataHoraAtual, @status, @mensagem, 'ALNORA', 
                         @nwaIdEnvio, @nwaIdRetorno, 0, NULL, @perfil)";

                        // Usar o próximo rsp_num gerado
                        int linhasAfetadas = resFenreTixDb.Database.ExecuteSqlRaw(sqlCommand,
                            new SqlParameter("@rspPac", rspPac),
                            new SqlParameter("@rspNum", novoRspNum),
                            new SqlParameter("@rspHsp", (object)rspHsp ?? DBNull.Value),
                            new SqlParameter("@rspCth", (object)rspCth ?? DBNull.Value),
                            new SqlParameter("@osmSerie", (object)osmSerie ?? DBNull.Value),
                            new SqlParameter("@osmNumero", (object)osmNumero ?? DBNull.Value),
                            new SqlParameter("@dataHoraAtual", dataHoraAtual),
                            new SqlParameter("@status", (object)status ?? DBNull.Value),
                            new SqlParameter("@mensagem", (object)mensagem ?? DBNull.Value),
                            new SqlParameter("@nwaIdEnvio", (object)nwaIdEnvio ?? DBNull.Value),
                            new SqlParameter("@nwaIdRetorno", (object)nwaIdRetorno ?? DBNull.Value),
                            new SqlParameter("@perfil", (object)perfil ?? DBNull.Value)
                        );

                        // A count of 0 means the INSERT stored no row.
                        if (linhasAfetadas > 0)
                        {
                            _logger.LogInformation($"Registro inserido com sucesso em res_fenretix: " +
                                                   $"rsp_pac={rspPac}, rsp_num={novoRspNum}");
                            return true;
                        }
                        else
                        {
                            _logger.LogError("Falha ao inserir registro em res_fenretix");
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Same handling as GerarResFenreTix: the message is logged and false is returned.
                _logger.LogError($"Erro ao inserir/atualizar registro em res_fenretix: {ex.Message}");
                // GerarLogs returns this false to its caller.
                return false;
            }
        }


        /// <summary>
        /// Next rsp_num for a patient is MAX(rsp_num)+1. Example: existing 1, 2 and 5 give 6. The
        /// read and the insert both run under the lock of GerarLogs.
        /// </summary>
        public int GerarProximoRspNum(int rspPac)
        {
            // Runs in its own scope, separate from the context of the res_fenretix method that
            // calls it.
            using (var scope = _serviceScopeFactory.CreateScope())
            {
                // Only used for the raw query; nothing is tracked or saved.
                var resFenreTixDb = scope.ServiceProvider.GetRequiredService<ResFenreTixDb>();
                // Set on both branches below before it is returned.
                int proximoRspNum = 0;

                // The catch turns any query failure into 0, which the callers check before
                // inserting.
                try
                {
                    // Consulta para obter o próximo rsp_num
                    var sql = @"SELECT (MAX(rsp_num) + 1) as Value
                           FROM res_fenretix 
                           WHERE rsp_pac = {0}";

                    // EF Core needs the scalar column to be named Value for SqlQueryRaw<int?>, and
                    // {0} is sent as a parameter, not spliced into the SQL text.
                    var resultado = resFenreTixDb.Database.SqlQueryRaw<int?>(sql, rspPac)
                        .FirstOrDefault();

                    // With no rows for the patient, MAX is NULL and NULL + 1 stays NULL. The
                    // result then has no value, and the else branch starts numbering at 1.
                    if (resultado.HasValue && resultado.Value > 0)
                    {
                        // Example: an existing maximum of 5 gives 6.
                        proximoRspNum = resultado.Value;
                    }
                    else
                    {
                        // Se não houver registros existentes, começar com 1
                        proximoRspNum = 1;
                    }

                    // Logar o sucesso na geração do próximo rsp_num
                    _logger.LogInformation($"Próximo rsp_num gerado: {proximoRspNum} para rsp_pac: {rspPac}");

                    // Nothing is reserved in the table, so the number only holds until another
                    // insert for the same patient runs.
                    return proximoRspNum;
                }
                catch (Exception ex)
                {
                    // Logar todas as exceções
                    _logger.LogError($"Erro em GerarProximoRspNum para rsp_pac: {rspPac}. Exceção: {ex.Message}");

                    // Retornar 0 em caso de erro
                    return 0;
                }
            }
        }



    }



}
