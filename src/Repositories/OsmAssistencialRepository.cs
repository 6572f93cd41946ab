/*
 * Reads clinical data for outpatient encounters from the database through the DtoDb context. Each
 * query is raw SQL that Entity Framework Core maps onto a DTO set. GetOsmsParaProcessarAsync
 * yields a page of encounter keys (series and number), and each other method takes one such key
 * and loads one part of that encounter: establishment, document header, professionals, attendance,
 * diagnoses, procedures, vital signs, allergies, medications or care plans. The methods keep no
 * state of their own beyond the shared context, and because EF Core allows only one operation on a
 * context at a time, each call should be awaited before the next starts. Diagnoses, vital signs,
 * medications and care plans are joined to the encounter only by patient, so the SQL returns that
 * patient's rows from every date, and each of these methods then keeps in memory only the rows
 * dated on the encounter's calendar day.
 */
using worker_rac.Context;
using worker_rac.DTOs;
using worker_rac.Interface;
using Microsoft.EntityFrameworkCore;

namespace worker_rac.Repositories
{
    /// <summary>
    /// Implements IOsmAssistencialRepository with one async SELECT per method, so nothing here
    /// writes to the database. List methods return an empty list when nothing matches, and
    /// single-row methods return null.
    /// </summary>
    public class OsmAssistencialRepository : IOsmAssistencialRepository
    {
        /// <summary>
        /// Every query runs through this context. Each DTO type passed to Set&lt;T&gt;() must
        /// belong to the context's model, or the call throws. FromSqlRaw maps the selected column
        /// aliases onto the DTO's properties by name.
        /// </summary>
        private readonly DtoDb _context;

        /// <summary>
        /// Takes the context as given and keeps it for the repository's lifetime; the repository
        /// never disposes it.
        /// </summary>
        public OsmAssistencialRepository(DtoDb context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns one page of finished 'ASS' encounters on or after dataIni whose health plan has
        /// the INTEGRACAO_RES parameter set above zero. An encounter qualifies when it has no
        /// profile-'R' res_fenretix record, or when it has one with status 'R'. pagina is
        /// zero-based: with pagina 2 and tamanhoPagina 50, rows 101 to 150 are returned. A page
        /// past the end yields an empty list. A large pagina times tamanhoPagina can overflow int
        /// before it reaches the query.
        /// </summary>
        public async Task<List<OsmAssistencialFenretixDTO>> GetOsmsParaProcessarAsync(DateTime dataIni, int pagina, int tamanhoPagina)
        {
            // The three {n} placeholders are sent as database parameters. {1} and {2} are computed
            // in C# as the exclusive lower and inclusive upper RowNum bounds. ROW_NUMBER numbers
            // joined rows ordered by OSM_DTHR with no tie-break, so an encounter matching more
            // than one FLE or cnv_parm row takes more than one number. The outer SELECT has no
            // ORDER BY, so RowNum decides which rows form the page but not their order in the
            // returned list.
            return await _context.Set<OsmAssistencialFenretixDTO>().FromSqlRaw(@"WITH PagedResults AS (SELECT 
                        OSM.OSM_SERIE osm_serie,
                        OSM.OSM_NUM osm_num,
                        OSM.OSM_CNV osm_cnv,
                        OSM.OSM_PAC osm_pac,
                        ROW_NUMBER() OVER (ORDER BY osm.OSM_DTHR) AS RowNum
                    FROM OSM
                    INNER JOIN CNV ON OSM.OSM_CNV = CNV.CNV_COD
                    INNER JOIN cnv_parm ON CNV_PARM.cnv_p_cnv_cod = CNV.CNV_COD 
                    INNER JOIN FLE ON FLE.fle_osm_serie = OSM.OSM_SERIE AND FLE.fle_osm_num = OSM.OSM_NUM
                    WHERE OSM.osm_atend = 'ASS'
                      AND OSM.OSM_DTHR  >= {0}  
                      AND FLE.FLE_STATUS = 'X'
                      AND (not exists (SELECT 1 FROM res_fenretix RSP
                                     WHERE RSP.rsp_osm_serie = OSM.OSM_SERIE 
                                        AND RSP.rsp_osm_num = OSM.OSM_NUM
                                        AND RSP.rsp_perfil = 'R') OR
                            exists (SELECT 1 FROM res_fenretix RSP
                                  WHERE RSP.rsp_osm_serie = OSM.OSM_SERIE 
                                    AND RSP.rsp_osm_num = OSM.OSM_NUM 
                                    AND RSP.rsp_perfil = 'R' 
                                    AND RSP.rsp_status = 'R'))
                    AND cnv_parm.cnv_p_id = 'INTEGRACAO_RES'                                           
	                and cnv_parm.cnv_p_valor > 0                    
                    )
                    SELECT *
                    FROM PagedResults
                    WHERE RowNum > {1} AND RowNum <= {2}", dataIni, pagina * tamanhoPagina, (pagina + 1) * tamanhoPagina).ToListAsync();
        }

        /// <summary>
        /// Returns the origin-system OID and the executor CNES for one encounter, or null when no
        /// row comes back. The CNES is reached in two steps: the encounter's sector (osm_str) leads
        /// to its parent sector through str_str_cod, and the company is the one linked to that
        /// parent, not to the encounter's own sector. A missing sector, parent or company drops the
        /// row and gives null.
        /// </summary>
        public async Task<EstabelecimentoAssistencialFenretixDTO?> GetEstabelecimentoAsync(short osmSerie, int osmNum)
        {
            // The OID is a scalar subquery on PIN, which must return at most one row for the query
            // to run. FirstOrDefaultAsync keeps only the first row, and with no ORDER BY the
            // database decides which row that is if the joins ever produce several.
            return await _context.Set<EstabelecimentoAssistencialFenretixDTO>().FromSqlRaw(@"SELECT (SELECT PIN_VALOR FROM PIN WHERE PIN_CONFIG = 'OID') oidSistemaOrigem,    
                                EMP.EMP_CNES cnesExecutor
                        FROM OSM
                        INNER JOIN str ON (str.str_cod = osm.osm_str)
                        INNER JOIN str as str2 ON (str2.str_cod = str.str_str_cod)
                        INNER JOIN emp ON (str2.str_emp_cod = emp_cod)
                        WHERE OSM.OSM_SERIE = {0} 
                            AND OSM.OSM_NUM = {1}", osmSerie, osmNum).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Builds the document header for one encounter. Only modality, patient CPF and encounter
        /// time come from the data; the other columns are constants. The inner join to PAC means an
        /// encounter whose patient record is missing yields null.
        /// </summary>
        public async Task<CompositionAssistencialFenretixDTO?> GetCompositionAsync(short osmSerie, int osmNum)
        {
            // The 'RAC' and 'final' values are literals inside the SQL text, so changing the
            // profile or status means editing this string. The CPF is passed through from
            // PAC_NUMCPF exactly as stored.
            return await _context.Set<CompositionAssistencialFenretixDTO>().FromSqlRaw(@"SELECT
                            'RAC' tipoPerfilDocumento,
                            'final' statusPerfilDocumento,
                            OSM.osm_mod_assis modalidadeAssistencial,
                            PAC.PAC_NUMCPF cpfPaciente,
                            OSM.osm_dthr dataAtendimento,
                            'RAC' descricaoPerfilDocumento
                        FROM OSM
                        INNER JOIN PAC ON OSM.OSM_PAC = PAC.PAC_REG
                        WHERE OSM.OSM_SERIE = {0} 
                            AND OSM.OSM_NUM = {1}", osmSerie, osmNum).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Lists the professionals tied to the encounter, one row per SMM service line, so a
        /// professional on three lines appears three times. The CBO comes from the professional's
        /// default specialty (esm_default = 'S'). A professional with no default specialty is left
        /// out, and one with two default rows appears once per row.
        /// </summary>
        public async Task<List<ProfissionaisAssistencialFenretixDTO>> GetProfissionaisAsync(short osmSerie, int osmNum)
        {
            // The CASE gives 'TPA' only when PSV_TIPO is 'F' or 'P'. Any other value, including
            // null, fails both comparisons and falls to 'ATND'.
            return await _context.Set<ProfissionaisAssistencialFenretixDTO>().FromSqlRaw(@"SELECT CASE WHEN (PSV.PSV_TIPO = 'F' OR PSV.PSV_TIPO = 'P') THEN 'TPA'
			                         ELSE 'ATND'
		                                END	tipoProfissionalExecutante,
                                    PSV.psv_cpf cpfProfissionalExecutante,
                                    ESP.esp_cbo_tiss_3 cboProfissionalExecutante,
                                    PSV.psv_crm crmProfissionalExecutante,
                                    PSV.psv_cod idProfissionalExecutante
                                FROM OSM
                                INNER JOIN SMM 
	                                ON SMM.SMM_OSM = OSM.OSM_NUM 
	                                AND SMM.SMM_OSM_SERIE = OSM.OSM_SERIE 
                                INNER JOIN PSV
	                                ON PSV.PSV_COD = SMM.SMM_MED
                                INNER JOIN esm 
	                                ON esm.esm_med = PSV.PSV_COD AND esm.esm_default = 'S' 
                                INNER JOIN esp 
	                                ON esm.esm_esp = esp.esp_cod
                            WHERE OSM.OSM_SERIE = {0} 
                                AND OSM.OSM_NUM = {1}", osmSerie, osmNum).ToListAsync();
        }

        /// <summary>
        /// Loads the attendance summary for one encounter, or null when the encounter or its
        /// patient is missing. Start and end times come from FLE and fall back to OSM_DTHR when
        /// there is no FLE row or the column is null, so an encounter without FLE gets the same
        /// start and end time. PDG is joined but none of its columns are read, and
        /// FirstOrDefaultAsync discards any extra rows it adds.
        /// </summary>
        public async Task<AtendimentoAssistencialFenretixDTO?> GetAtendimentoAsync(short osmSerie, int osmNum)
        {
            // Status is always 'finished'. Character is '02' when osm_ind_urg is 'S' and '01'
            // otherwise, including null. Both exit columns come from osm_tiss_tipo_saida through
            // parallel CASEs that must stay in step: '5' gives '01' and 'Alta clínica', '3' gives
            // '03', '6' gives '06', '1' gives '08', and any other value, including null, gives
            // empty strings in both.
            return await _context.Set<AtendimentoAssistencialFenretixDTO>().FromSqlRaw(@"SELECT 'finished' statusAtendimento, 
                            OSM.osm_mod_assis tipoAtendimento, 
                            CASE WHEN OSM.osm_ind_urg = 'S' THEN '02' ELSE '01' END caraterAtendimento,
                            CASE 
                                WHEN FLE.fle_dthr_atendimento IS NULL THEN OSM.OSM_DTHR 
                                ELSE FLE.fle_dthr_atendimento 	
                            END dataHoraInicioAtendimento,
                            CASE 
                                WHEN FLE.fle_dthr_final IS NULL THEN OSM.OSM_DTHR 
                                ELSE FLE.fle_dthr_final 	
                            END dataHoraFimAtendimento,                                        
                            HSP_PROCED.hsp_p_cod_res procedenciaAtendimento,
                            HSP_PROCED.HSP_P_DESCR descricaoProcedenciaAtendimento,
                            CASE 
                                WHEN OSM.osm_tiss_tipo_saida = '5' THEN 'Alta clínica' 
                                WHEN OSM.osm_tiss_tipo_saida = '3' THEN 'Encaminhamento'
                                WHEN OSM.osm_tiss_tipo_saida = '6' THEN 'Óbito'
                                WHEN OSM.osm_tiss_tipo_saida = '1' THEN 'Retorno'
                                ELSE ''
                            END descricaoTipodeAltaAtendimento,
                            CASE 
                                WHEN OSM.osm_tiss_tipo_saida = '5' THEN '01' 
                                WHEN OSM.osm_tiss_tipo_saida = '3' THEN '03'
                                WHEN OSM.osm_tiss_tipo_saida = '6' THEN '06'
                                WHEN OSM.osm_tiss_tipo_saida = '1' THEN '08'
                                ELSE ''
                            END tipodeAltaAtendimento
                        FROM OSM
                        INNER JOIN PAC ON OSM.OSM_PAC = PAC.PAC_REG
                        LEFT JOIN FLE ON FLE.fle_osm_serie = OSM.OSM_SERIE AND FLE.fle_osm_num = OSM.OSM_NUM
                        LEFT JOIN PDG ON PDG.PDG_CID = OSM.OSM_CID_COD AND PDG.PDG_PAC = OSM.OSM_PAC 
                        LEFT JOIN HSP_PROCED ON HSP_PROCED.HSP_P_COD = OSM.osm_hsp_p_cod                        
                        WHERE OSM.OSM_SERIE = {0} 
                            AND OSM.OSM_NUM = {1}", osmSerie, osmNum).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns the patient's diagnoses registered on the encounter's day. Only PDG rows with
        /// status A, M or P, type 'X' and no hospitalization link (PDG_HSP 0 or null) are read. The
        /// inner join to CID drops any diagnosis whose code and type have no CID row. Each 'OBS'
        /// note in DPD adds another row for its diagnosis, so a diagnosis with two notes appears
        /// twice.
        /// </summary>
        public async Task<List<DiagnosticoAssistencialFenretixDTO>> GetDiagnosticosAsync(short osmSerie, int osmNum)
        {
            // CASE branches are tried top down, so a principal diagnosis ('S', or pdg_pri 0) is
            // 'CC' even when its status is 'P'. Because the WHERE admits only A, M and P,
            // statusDiagnostico is 'active' for A and 'unknown' for M and P. tipoDiagnostico is
            // 'Problem List Item' when the patient has any other PDG row, of any status or type,
            // with a non-null PDG_STAT, since COUNT(DISTINCT) ignores nulls; otherwise it is
            // 'Encounter Diagnosis'.
            var lista =  await _context.Set<DiagnosticoAssistencialFenretixDTO>().FromSqlRaw(@"SELECT CASE 
                                WHEN PDG.pdg_principal = 'S' or PDG.pdg_pri = 0 THEN 'CC' 
                                WHEN PDG.Pdg_stAt = 'P' THEN 'CM'
                                WHEN PDG.PDG_DIAG_PERIODO = 'pre-op' THEN 'pre-op'
                                WHEN PDG.PDG_DIAG_PERIODO = 'post-op' THEN 'post-op'	
                                WHEN OSM.osm_cid_cod IS NOT NULL THEN 'billing'
                                ELSE ''
                            END tipoDiagnosticoPrincipal,
                            CASE 
                                WHEN PDG.PDG_CID IS NULL THEN OSM.OSM_CID_COD
                                ELSE PDG.PDG_CID
                            END codigoDiagnosticoCID,
                            CID.CID_NOME descricaoDiagnosticoCID,
                            CASE 
                                WHEN PDG.pdg_stat = 'A' THEN 'active' 
                                WHEN PDG.Pdg_stAt = 'O' THEN 'recurrence'
                                WHEN PDG.Pdg_stAt = 'F' THEN 'relapse'
                                WHEN PDG.Pdg_stAt = 'C' THEN 'inactive'
                                WHEN PDG.Pdg_stAt = 'I' THEN 'remission'
                                WHEN PDG.Pdg_stAt = 'D' THEN 'unknown'
                                ELSE 'unknown'
                            END statusDiagnostico,
                            CASE 
                                WHEN (SELECT COUNT(DISTINCT PDG_2.PDG_STAT) FROM PDG PDG_2 WHERE PDG_2.PDG_PAC = PDG.PDG_PAC AND PDG_2.PDG_NUM <> PDG.PDG_NUM) > 0 THEN 'Problem List Item'
                                ELSE 'Encounter Diagnosis'
                            END AS tipoDiagnostico,
                            DPD.dpd_descr observacaoDiagnostico,
                            PDG.pdg_dthr_reg dataRegistroDiagnostico,
                            OSM.osm_dthr,
                            PDG.pdg_dthr_reg
                        FROM PDG
                        INNER JOIN OSM ON OSM.OSM_PAC = PDG.PDG_PAC 
                        INNER JOIN CID ON 
                        	CID.CID_COD = PDG.PDG_CID
                        	AND CID.CID_TIP = PDG.PDG_TIP
                        LEFT JOIN DPD ON DPD.DPD_PAC_REG = PDG.PDG_PAC 
                                    AND DPD.DPD_PDG_NUM = PDG.PDG_NUM
                                    AND DPD.dpd_tipo = 'OBS'
                        WHERE PDG.PDG_STAT IN ('A', 'M', 'P')
                        AND PDG.PDG_TIP = 'X'
                        AND (PDG.PDG_HSP = 0 OR PDG.PDG_HSP IS NULL)
                        AND OSM.OSM_SERIE = {0} 
                            AND OSM.OSM_NUM = {1}", osmSerie, osmNum).ToListAsync();

            // The SQL joins PDG to OSM by patient, so this filter is what ties diagnoses to the
            // encounter. A row is kept only when both times are present and fall on the same
            // calendar day, with time of day ignored. A diagnosis registered at 00:10 for an
            // encounter at 23:50 the day before is dropped, while one at 08:00 for an encounter at
            // 17:00 that same day is kept. The filter runs only after all the patient's rows are
            // loaded.
            return lista.Where(d => d.OsmDthr.HasValue && d.PdgDthrReg.HasValue && d.OsmDthr.Value.Date == d.PdgDthrReg.Value.Date).ToList();
        }

        /// <summary>
        /// Lists the encounter's procedures, one row per SMM line. Each line needs a matching RCL
        /// report (same series, order, line number, type and code), an SMK item and a PRE entry for
        /// the line's table; a line missing any of these is left out, and several matching RCL rows
        /// repeat it. The authorization number is smm_senha, or smm_ctle_cnv when smm_senha is
        /// null.
        /// </summary>
        public async Task<List<ProcedimentoAssistencialFenretixDTO>> GetProcedimentosAsync(short osmSerie, int osmNum)
        {
            // Report status maps X, A, P and L to status words and C to an empty string. The CASE
            // has no ELSE, so any other value, including null, gives a null statusLaudo. The
            // description takes the first non-null of pre_cnv_descr, smk_desc_extendida and
            // smk_nome.
            return await _context.Set<ProcedimentoAssistencialFenretixDTO>().FromSqlRaw(@"SELECT 'AUTH' tipoAutorizacao,
                            CASE WHEN SMM.smm_senha IS NULL THEN smm_ctle_cnv
                                ELSE SMM.smm_senha
                            END numeroAutorizacao,
                            CASE WHEN RCL.RCL_STAT = 'X' THEN 'in-progress'
                                 WHEN RCL.RCL_STAT = 'A' THEN 'preparation'
                                 WHEN RCL.RCL_STAT = 'P' THEN 'stopped'
                                 WHEN RCL.RCL_STAT = 'L' THEN 'completed'
                                 WHEN RCL.RCL_STAT = 'C' THEN ''
                            END statusLaudo, 
                            SMM.smm_pre_ccv codigoTuss,
                            CASE WHEN PRE.pre_cnv_descr IS NOT NULL THEN PRE.pre_cnv_descr
                                 WHEN SMK.smk_desc_extendida IS NOT NULL THEN SMK.smk_desc_extendida
                                 ELSE SMK.smk_nome
                            END descricaoProcedimento,
                            RCL.rcl_dthr dataExecucaoProcedimento
                        FROM SMM
                        INNER JOIN OSM ON OSM.OSM_SERIE = SMM.SMM_OSM_SERIE AND OSM.OSM_NUM = SMM.SMM_OSM
                        INNER JOIN RCL ON RCL.RCL_OSM_SERIE = SMM.SMM_OSM_SERIE
                                    AND RCL.RCL_OSM = SMM.SMM_OSM
                                    AND RCL.RCL_SMM = SMM.SMM_NUM
                                    AND RCL.RCL_TPCOD = SMM.SMM_TPCOD
                                    AND RCL.RCL_COD = SMM.SMM_COD
                        INNER JOIN smk ON smk.smk_tipo = SMM.smm_tpcod AND smk.smk_cod = smm.smm_cod 
                        INNER JOIN pre ON pre.pre_smk_tipo = SMM.smm_tpcod 
                                    AND pre.pre_smk_cod = smm.smm_cod 
                                    AND pre.pre_tab_cod = smm.smm_tab_cod
                        WHERE OSM.OSM_SERIE = {0} 
                            AND OSM.OSM_NUM = {1}", osmSerie, osmNum).ToListAsync();
        }

        /// <summary>
        /// Returns the patient's vital signs recorded on the encounter's day, one row per measure
        /// per CTL record. Eleven SELECTs are joined by UNION ALL, each tagged with its LOINC code,
        /// description and unit. Height and weight fall back to PAC_ALT and pac_peso when the CTL
        /// value is null, so every CTL record of the day yields a height row while PAC_ALT is set:
        /// three records with no height of their own give three copies of PAC_ALT.
        /// </summary>
        public async Task<List<SinalVitalAssistencialFenretixDTO>> GetSinaisVitaisAsync(short osmSerie, int osmNum)
        {
            // UNION ALL needs all eleven SELECTs to keep the same column count and order, and each
            // reuses the same {0} and {1} parameters. Registration time falls back to osm_dthr
            // when ctl_dthr_reg is null. metodoPosicao is null for any ctl_pos_alt_res_cod other
            // than 1, 2 or 3. UNION ALL keeps duplicate rows instead of merging them. Each SELECT
            // ends with CTL_DTHR and osm_dthr for the date filter below.
            var lista = await _context.Set<SinalVitalAssistencialFenretixDTO>().FromSqlRaw(@"-- -- 1. Altura (8302-2)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '8302-2' codigoLoincSinaisVitais,
                                    'Body height' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CASE WHEN CTL.ctl_altura IS NOT NULL THEN CTL.ctl_altura
                                         ELSE PAC.PAC_ALT
                                    END valorSinais,
                                    'cm' unidadeMedidaSinaisVitais,
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND (CTL.ctl_altura IS NOT NULL OR PAC.PAC_ALT IS NOT NULL)
                                UNION ALL
                                -- 2. Perímetro cefálico (9843-4)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '9843-4' codigoLoincSinaisVitais,
                                    'Head Occipital-frontal circumference' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CTL.ctl_pc valorSinais,
                                    'cm' unidadeMedidaSinaisVitais,
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr 
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND CTL.ctl_pc IS NOT NULL
                                UNION ALL
                                -- 3. Peso corporal (29463-7)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '29463-7' codigoLoincSinaisVitais,
                                    'Body weight' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CASE WHEN CTL.ctl_peso IS NOT NULL THEN CTL.ctl_peso
                                         ELSE PAC.pac_peso
                                    END valorSinais, 
                                    'kg' unidadeMedidaSinaisVitais, 
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND (CTL.ctl_peso IS NOT NULL OR PAC.pac_peso IS NOT NULL)
                                UNION ALL
                                -- 4. Pressão arterial sistólica (8480-6)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '8480-6' codigoLoincSinaisVitais,
                                    'Systolic blood pressure' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CTL.ctl_tas valorSinais, 
                                    'mm[Hg]' unidadeMedidaSinaisVitais,
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND CTL.ctl_tas IS NOT NULL
                                UNION ALL
                                -- 5. Pressão sanguínea diastólica (8462-4)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '8462-4' codigoLoincSinaisVitais,
                                    'Diastolic blood pressure' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CTL.ctl_tad valorSinais, 
                                    'mm[Hg]' unidadeMedidaSinaisVitais,
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND CTL.ctl_tad IS NOT NULL
                                UNION ALL
                                -- 6. Circunferência abdominal (8280-0)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '8280-0' codigoLoincSinaisVitais,
                                    'Waist Circumference at umbilicus by Tape measure' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CTL.ctl_cir_abdominal valorSinais, 
                                    'cm' unidadeMedidaSinaisVitais, 
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND CTL.ctl_cir_abdominal IS NOT NULL
                                UNION ALL
                                -- 7. Frequência respiratória (9279-1)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '9279-1' codigoLoincSinaisVitais,
                                    'Respiratory rate' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CTL.ctl_resp valorSinais,
                                    '/min' unidadeMedidaSinaisVitais,
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND CTL.ctl_resp IS NOT NULL
                                UNION ALL
                                -- 8. Frequência cardíaca (8867-4)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '8867-4' codigoLoincSinaisVitais,
                                    'Heart rate' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CTL.ctl_fc valorSinais, 
                                    '/min' unidadeMedidaSinaisVitais,
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND CTL.ctl_fc IS NOT NULL
                                UNION ALL
                                -- 9. Saturação de Oxigênio (2708-6)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '2708-6' codigoLoincSinaisVitais,
                                    'Oxygen saturation in Arterial blood' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CTL.ctl_sato2 valorSinais, 
                                    '%' unidadeMedidaSinaisVitais,
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND CTL.ctl_sato2 IS NOT NULL
                                UNION ALL
                                -- 10. Temperatura corporal (8310-5)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '8310-5' codigoLoincSinaisVitais,
                                    'Body temperature' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CTL.ctl_temp valorSinais,
                                    'Cel' unidadeMedidaSinaisVitais,
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND CTL.ctl_temp IS NOT NULL
                                UNION ALL
                                -- 11. IMC (39156-5)
                                SELECT
                                    'final' statusSinaisVitais,
                                    '39156-5' codigoLoincSinaisVitais,
                                    'Body mass index (BMI) [Ratio]' descricaoCodigoLoinc,
                                    CASE WHEN CTL.ctl_dthr_reg IS NULL THEN OSM.osm_dthr
                                         ELSE CTL.ctl_dthr_reg
                                    END dataHoraRegistroSinaisVitais,
                                    CTL.ctl_imc valorSinais, 
                                    'kg/m2' unidadeMedidaSinaisVitais,
                                    CASE 
                                        WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                        WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                        WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                    END metodoPosicao,
                                    ctl.CTL_DTHR,
                                    osm.osm_dthr
                                FROM
                                    CTL
                                INNER JOIN
                                    PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                INNER JOIN
                                    OSM ON OSM.OSM_PAC = PAC.PAC_REG
                                WHERE
                                    OSM.OSM_SERIE = {0}
                                    AND OSM.OSM_NUM = {1}
                                    AND CTL.ctl_imc IS NOT NULL", osmSerie, osmNum).ToListAsync();

            // Keeps only rows whose CTL_DTHR falls on the encounter's calendar day and drops any
            // with either time null. The test uses CTL_DTHR, not the ctl_dthr_reg shown as the
            // registration time, so a record is kept or dropped by CTL_DTHR even when its
            // displayed time falls on another day.
            return lista.Where(s => s.OsmDthr.HasValue && s.CtlDthr.HasValue && s.OsmDthr.Value.Date == s.CtlDthr.Value.Date).ToList();
        }

        /// <summary>
        /// Returns the patient's active allergy records that have no hospitalization link, with no
        /// date filter. An allergy recorded on any earlier day therefore appears for every
        /// encounter of that patient. One row comes back per APP record that has a TAP type. The
        /// RNDS lookups and PAT are left joins, so their columns may be null.
        /// </summary>
        public async Task<List<AlergiaAssistencialDTO>> GetAlergiasAsync(short osmSerie, int osmNum)
        {
            // The WHERE keeps only app_status 'A', so statusAlergia is 'active' on every row.
            // Unknown or null confirmation maps to 'entered-in-error', and unknown or null
            // severity to 'unable-to-assess'. Category turns 'vaccine' into 'medication', and with
            // no RNDS type gives 'medication' when tap_tem_pat is 'S' and tap_tipo is 'A'. For
            // ale_rnds type 3, the code is the vaccine code and the vaccine fields are filled.
            // Missing RNDS names fall back to CATMAT values through PAT, each by a scalar subquery
            // that must return at most one row.
            return await _context.Set<AlergiaAssistencialDTO>().FromSqlRaw(@"SELECT    
                        CASE 
                            WHEN app.app_status = 'A' THEN 'active'
                            WHEN app.app_status = 'S' THEN 'inactive'
                            WHEN app.app_status = 'C' THEN 'resolved'
                            ELSE 'active'
                        END statusAlergia, 
                       CASE 
                            WHEN app.app_confirmacao  = 'S' THEN 'unconfirmed'
                            WHEN app.app_confirmacao  = 'C' THEN 'confirmed'
                            WHEN app.app_confirmacao  = 'R' THEN 'refuted'
                            WHEN app.app_confirmacao  = 'E' THEN 'entered-in-error'
                            ELSE 'entered-in-error'
                        END confirmacaoAlergia,
                       CASE WHEN tpa_rnds_nome_interno = 'vaccine' THEN 'medication'
                            WHEN tpa_rnds_nome_interno IS NULL AND tap_tem_pat = 'S' AND tap_tipo = 'A' THEN 'medication'
                            ELSE tpa_rnds_nome_interno
                       END categoriaSubstanciaAlergia,
                       CASE 
                            WHEN app.app_gravidade  = 'L' THEN 'low'
                            WHEN app.app_gravidade  = 'G' THEN 'high'
                            WHEN app.app_gravidade  = 'I' THEN 'unable-to-assess'                                            
                            ELSE 'unable-to-assess'
                        END gravivadeAlergia,
                        CASE
	                        WHEN ale_rnds.ale_rnds_tipo_alergia_cod = 3 THEN ALE_RNDS_CODIGO_VACINA
                       		WHEN ale_rnds_nome_interno IS NULL THEN 
                       			(SELECT  cad_catmat.cad_catmat_cod
								FROM cad_catmat 	  
								INNER JOIN  bul ON bul.bul_catmat_cod = cad_catmat.cad_catmat_cod 
								INNER JOIN BPT ON BUL.BUL_MED = BPT.BPT_BUL_MED								
								WHERE BPT.BPT_PAT_COD = PAT.PAT_COD
										AND tap_tem_pat = 'S' AND tap_tipo = 'A')
							ELSE ale_rnds_nome_interno	
                        END codigoAlergia,
                       CASE 
                       		WHEN ale_rnds_nome_exibicao IS NULL THEN 
                       			(SELECT  cad_catmat.cad_catmat_princ_atv
								FROM cad_catmat 	  
								INNER JOIN  bul ON bul.bul_catmat_cod = cad_catmat.cad_catmat_cod 
								INNER JOIN BPT ON BUL.BUL_MED = BPT.BPT_BUL_MED
								WHERE BPT.BPT_PAT_COD = PAT.PAT_COD
									AND tap_tem_pat = 'S' AND tap_tipo = 'A')
							ELSE ale_rnds_nome_exibicao	
                       END descricaoAlergia,
                       app_reg_dthr dataRegistroAlergia,
                       CASE
	                        WHEN ale_rnds.ale_rnds_tipo_alergia_cod = 3 THEN ale_rnds_nome_interno
	                        WHEN ale_rnds_nome_exibicao IS NULL THEN 
                       			(SELECT  cad_catmat.cad_catmat_princ_atv
								FROM cad_catmat 	  
								INNER JOIN  bul ON bul.bul_catmat_cod = cad_catmat.cad_catmat_cod 
								INNER JOIN BPT ON BUL.BUL_MED = BPT.BPT_BUL_MED
								WHERE BPT.BPT_PAT_COD = PAT.PAT_COD
									AND tap_tem_pat = 'S' AND tap_tipo = 'A')
							ELSE ale_rnds_nome_exibicao
	                    END siglaVacina,
	                    CASE
	                       WHEN ale_rnds.ale_rnds_tipo_alergia_cod = 3 THEN app_reg_dthr 
	                    END  dataAplicacaoVacina,
	                    CASE
	                       WHEN ale_rnds.ale_rnds_tipo_alergia_cod = 3 THEN app_obs 
	                    END  observacaoVacina 
                   FROM app 
                        INNER JOIN tap ON (app_tap_cod = tap_cod)                        
                        INNER JOIN PAC ON PAC.PAC_REG = APP.app_pac_reg
                        INNER JOIN OSM ON OSM.OSM_PAC = PAC.PAC_REG
                        LEFT JOIN tpa_rnds ON (tpa_rnds.tpa_rnds_cod = tap.tap_tpa_rnds_cod)
                        LEFT JOIN ale_rnds ON (ale_rnds.ale_rnds_cod = app.app_ale_rnds_cod)
                        LEFT JOIN pat ON (pat_cod = app.app_pat_cod)
                   WHERE (app_status = 'A') 
                        AND OSM.OSM_SERIE = {0}
                        AND OSM.OSM_NUM = {1}
                        AND app.app_hsp_num is null", osmSerie, osmNum).ToListAsync();
        }

        /// <summary>
        /// Returns the patient's PSC prescriptions that start on the encounter's day. Every join is
        /// inner, so a prescription lacking a link in MAT, BUL, BUN, und_med_rnds, cad_catmat, PSV,
        /// BVI or via_rnds is left out. A material with several BUL rows repeats the prescription
        /// once per row.
        /// </summary>
        public async Task<List<MedicamentoAssistencialDTO>> GetMedicamentosAsync(short osmSerie, int osmNum)
        {
            // The SQL ties PSC to OSM only by patient, so prescriptions from every date come back.
            // The encounter time is selected alongside psc_dhini so the filter below can compare
            // the two.
            var lista = await _context.Set<MedicamentoAssistencialDTO>().FromSqlRaw(@"SELECT psc_pac, psc_hsp, psc_num, psc_tip, bul_catmat_cod, 
                               psv_crm, psv_cpf, psv_nome, psc_med, psc_dhini, 
                               cad_catmat.cad_catmat_cod, und_med_rnds_cod, cad_catmat_princ_atv, cad_catmat_formfarm, 
                               bvi_via_rnds_cod, via_rnds_descricao, psc_txt, OSM.osm_dthr, psc_dur_trat, psc_obs 
                        FROM psc 
                            inner join mat ON (psc_cod = mat_cod)
                            inner join bul ON (bul.bul_mat_cod = mat.mat_cod)
                            inner join bun ON (BUN.BUN_COD = BUL.BUL_UNID)
                            INNER JOIN und_med_rnds ON (und_med_rnds.und_med_rnds_cod = BUN.bun_und_med_rnds_cod)
                            inner join cad_catmat ON (cad_catmat.cad_catmat_cod = bul.bul_catmat_cod)
                            inner join psv ON (psc_med = psv_cod)
                            inner join bvi ON (bvi_cod = psc_via)
                            inner join via_rnds ON (bvi_via_rnds_cod = via_rnds_cod)
                            inner join osm on (OSM.OSM_PAC = PSC.psc_pac)
                        WHERE OSM.OSM_SERIE = {0}
                            AND OSM.OSM_NUM = {1}", osmSerie, osmNum).ToListAsync();
            // Keeps a prescription only when both times are set and its start falls on the
            // encounter's calendar day. A prescription started the day before and still running is
            // dropped.
            return lista.Where(m => m.OsmDthr.HasValue && m.PscDhIni.HasValue && m.OsmDthr.Value.Date == m.PscDhIni.Value.Date).ToList();
        }

        /// <summary>
        /// Returns the DPD entries attached to the patient's diagnoses that were registered on the
        /// encounter's day. Unlike the diagnosis query, it reads every dpd type, not only 'OBS',
        /// and applies no filter on PDG status, type or hospitalization link.
        /// </summary>
        public async Task<List<PlanoCuidadoAssistencialDTO>> GetPlanosCuidadoAsync(short osmSerie, int osmNum)
        {
            // The join to OSM is by patient only. Each DPD row comes back with the encounter time
            // and its diagnosis's registration time for the filter below.
            var lista = await _context.Set<PlanoCuidadoAssistencialDTO>().FromSqlRaw(@"SELECT dpd.dpd_descr, dpd.dpd_tipo_cons_res, dpd.dpd_conduta_status, osm.osm_dthr, pdg.pdg_dthr_reg
                       FROM pdg 
                            INNER JOIN dpd ON (dpd.dpd_pdg_num = pdg.pdg_num and dpd.dpd_pac_reg = pdg.pdg_pac)   
                            inner join osm on (OSM.OSM_PAC = pdg.pdg_pac)
                        WHERE OSM.OSM_SERIE = {0}
                            AND OSM.OSM_NUM = {1}", osmSerie, osmNum).ToListAsync();
            // Applies the same-day test used by the other patient-wide queries. A plan entry whose
            // diagnosis was registered on another calendar day, or that has either time null, is
            // dropped.
            return lista.Where(p => p.OsmDthr.HasValue && p.PdgDthrReg.HasValue && p.OsmDthr.Value.Date == p.PdgDthrReg.Value.Date).ToList();
        }
    }
}
