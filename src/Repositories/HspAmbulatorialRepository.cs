/*
 * Reads outpatient encounter data with raw SQL run through an EF Core context and maps each result
 * set onto a DTO. GetHspsParaProcessarAsync selects the encounters to work on one page at a time
 * and returns their patient and encounter numbers. Each other method takes one such pair, hspNum
 * first and hspPac second, and fetches one part of that encounter: establishment, document header,
 * details, diagnoses, procedures, professionals, vital signs, allergies, medication or DPD notes.
 * The class keeps no state besides the context, so the per-encounter methods can run in any order,
 * though, as with any single DbContext, not at the same time.
 */
using Microsoft.EntityFrameworkCore;
using worker_rac.Context;
using worker_rac.DTOs;
using worker_rac.Interface;

namespace worker_rac.Repositories
{
    /// <summary>
    /// Every method sends exactly one SQL statement and materializes its result with no caching, so
    /// two calls with the same arguments can return different data if the tables change in between.
    /// </summary>
    public class HspAmbulatorialRepository : IHspAmbulatorialRepository
    {
        /// <summary>
        /// Each DTO type used with Set&lt;T&gt; below must be part of the DtoDb model, or EF Core
        /// throws when the query runs. The repository never disposes this context; whoever created
        /// it owns its lifetime.
        /// </summary>
        private readonly DtoDb _context;

        /// <summary>
        /// The context is stored as given with no null check, so a null context only fails at the
        /// first query, with a NullReferenceException.
        /// </summary>
        public HspAmbulatorialRepository(DtoDb context)
        {
            _context = context;
        }
        /// <summary>
        /// An encounter qualifies when hsp_trat_int is 'T', hsp_modalidade is 'AM' and hsp_dthra is
        /// on or after dataIni. Its CNV row must also have a cnv_parm entry INTEGRACAO_RES with
        /// cnv_p_valor above zero. It is kept if it has no res_fenretix row of profile 'R', or if
        /// at least one such row has status 'R'; an encounter whose profile 'R' rows all have other
        /// statuses is left out. The date filter uses hsp_dthra while the numbering orders by
        /// HSP_DTHRE. FromSqlRaw turns the {0}, {1} and {2} placeholders into DbParameters.
        /// </summary>
        public async Task<List<HspAmbulatorialFenretixDTO>> GetHspsParaProcessarAsync(DateTime dataIni, int pagina, int tamanhoPagina)
        {
            // The numbering is recomputed on every call, ordered by HSP_DTHRE. If an encounter
            // gains a res_fenretix profile 'R' row with another status between two calls, it drops
            // out and later encounters move down by one position.
            var hsps = await _context.Set<HspAmbulatorialFenretixDTO>()
                .FromSqlRaw(@"WITH PagedResults AS (SELECT 
                        HSP.HSP_PAC HSP_PAC,
                        HSP.HSP_NUM HSP_NUM,
                        HSP.HSP_CNV HSP_CNV,
                        ROW_NUMBER() OVER (ORDER BY HSP.HSP_DTHRE) AS RowNum 
                    FROM HSP
                    INNER JOIN CNV ON HSP.HSP_CNV = CNV.CNV_COD
                    INNER JOIN cnv_parm ON CNV_PARM.cnv_p_cnv_cod = CNV.CNV_COD 
                    WHERE hsp_trat_int =  'T'
	                    and hsp_modalidade = 'AM'
                        AND hsp.hsp_dthra  >= {0}
                        AND (not exists (SELECT 1 FROM res_fenretix RSP
                                         WHERE RSP.rsp_pac = HSP.HSP_PAC
                                            AND RSP.rsp_HSP = HSP.HSP_NUM
                                            AND RSP.rsp_perfil = 'R') OR
                                exists (SELECT 1 FROM res_fenretix RSP
                                      WHERE RSP.rsp_pac = HSP.HSP_PAC
                                        AND RSP.rsp_HSP = HSP.HSP_NUM
                                        AND RSP.rsp_perfil = 'R' 
                                        AND RSP.rsp_status = 'R'))
                        AND cnv_parm.cnv_p_id = 'INTEGRACAO_RES'                                           
	                    and cnv_parm.cnv_p_valor > 0                        
                        )
                    SELECT *
                    FROM PagedResults
                    WHERE RowNum > {1} AND RowNum <= {2}",
                    dataIni,
                    pagina * tamanhoPagina,
                    pagina * tamanhoPagina + tamanhoPagina)
                .ToListAsync();

            // pagina counts from zero: the window is RowNum above pagina*tamanhoPagina up to that
            // value plus tamanhoPagina. So pagina 2 with size 50 returns rows 101 to 150, and
            // pagina 0 returns rows 1 to 50. A size of 0, or pagina -1, gives an empty window. Row
            // numbers run contiguously from 1, so an empty list for a valid window means no more
            // than pagina*tamanhoPagina encounters matched at that moment. Both bounds are
            // computed in C# int arithmetic, so a product above int.MaxValue overflows.
            return hsps;
        }
        /// <summary>
        /// Returns the source-system OID and the establishment CNES for one encounter. The OID is a
        /// scalar subquery on the PIN row whose PIN_CONFIG is 'OID'. If PIN holds more than one
        /// such row the database raises an error, and if it holds none the value is null. The CNES
        /// comes from EMP, reached through two sector hops: from the encounter's sector to its
        /// parent in str_str_cod, whose str_emp_cod names the EMP row.
        /// </summary>
        public async Task<EstabelecimentoAmbulatorialFenretixDTO> GetEstabelecimentoAsync(short hspNum, int hspPac)
        {
            // FirstOrDefaultAsync is composed over the raw SQL, so EF Core wraps the statement as
            // a subquery and takes its first row. This works only while the SQL stays a single
            // composable SELECT. The query has no ORDER BY, so if the joins yield several rows the
            // database decides which one comes first.
            var estabelecimento = await _context.Set<EstabelecimentoAmbulatorialFenretixDTO>()
                .FromSqlRaw(@"SELECT (SELECT PIN_VALOR FROM PIN WHERE PIN_CONFIG = 'OID') oidSistemaOrigem,    
                                EMP.EMP_CNES cnesExecutor
                        FROM HSP
                        INNER JOIN str ON (str.str_cod = HSp.hsp_str_cod)
                        INNER JOIN str as str2 ON (str2.str_cod = str.str_str_cod)
                        INNER JOIN emp ON (str2.str_emp_cod = emp_cod)
                        WHERE HSP.HSP_NUM = {0} 
                            AND HSP.HSP_PAC = {1}",
                    hspNum,
                    hspPac)
                .FirstOrDefaultAsync();

            // Null when the encounter does not exist or any link in the sector-to-EMP chain is
            // missing, because all three joins are inner. The Task<T> signature does not show
            // this, so callers must check for null.
            return estabelecimento;
        }
        /// <summary>
        /// Builds the document header for one encounter. tipoPerfilDocumento and
        /// descricaoPerfilDocumento are fixed to 'RAC', statusPerfilDocumento to 'final' and
        /// modalidadeAssistencial to an empty string. Only cpfPaciente, read from PAC through the
        /// encounter's patient, and dataAtendimento, read from hsp_dthra, vary by encounter.
        /// </summary>
        public async Task<CompositionAmbulatorialFenretixDTO> GetCompositionAsync(short hspNum, int hspPac)
        {
            // EF Core matches the alias after each expression to the DTO's mapped column names and
            // throws when a column it needs is absent, so an alias and its property must be
            // renamed together.
            var composition = await _context.Set<CompositionAmbulatorialFenretixDTO>()
                .FromSqlRaw(@"SELECT
                            'RAC' tipoPerfilDocumento,
                            'final' statusPerfilDocumento,
                            '' modalidadeAssistencial,
                            PAC.PAC_NUMCPF cpfPaciente,
                            HSP.hsp_dthra dataAtendimento,
                            'RAC' descricaoPerfilDocumento
                        FROM HSP
                        INNER JOIN PAC ON HSP_PAC = PAC.PAC_REG
                        WHERE HSP.HSP_NUM = {0} 
                            AND HSP.HSP_PAC = {1}",
                    hspNum,
                    hspPac)
                .FirstOrDefaultAsync();

            // Null when no encounter matches or its PAC row is missing, since PAC is an inner
            // join.
            return composition;
        }
        /// <summary>
        /// Fetches the encounter's own details. caraterAtendimento is '02' for hsp_tipo 'U', '01'
        /// for 'E' and an empty string for anything else. Start and end times come from hsp_dthre
        /// and hsp_dthra. The procedência columns come through a LEFT JOIN, so an encounter with no
        /// HSP_PROCED match still returns a row with those two values null. A missing PAC row, by
        /// contrast, drops the whole result.
        /// </summary>
        public async Task<AtendimentoAmbulatorialFenretixDTO> GetAtendimentoAsync(short hspNum, int hspPac)
        {
            // The two discharge CASE expressions test the same conditions in the same order: one
            // gives the text and the other the code. The first matching WHEN wins, so any change
            // must be made to both in step. For example, hsp_tpa 'P' with hsp_tiss_tipo_saida '3'
            // yields 'Alta Voluntária' and '02', because the 'P' test comes before the '3' test.
            // hsp_tpa 'M' with saida '5' yields 'Alta clínica' and '01'. A row matching nothing
            // yields the fallback text and '99'.
            var atendimento = await _context.Set<AtendimentoAmbulatorialFenretixDTO>()
                .FromSqlRaw(@"SELECT 'finished' statusAtendimento, 
                            hsp.hsp_mod_ass tipoAtendimento, 
                            CASE WHEN HSP.hsp_tipo = 'U' THEN '02' 
                                 WHEN HSP.hsp_tipo = 'E' THEN '01'   
                                 ELSE '' END caraterAtendimento,
                            hsp.hsp_dthre dataHoraInicioAtendimento,
                            hsp.hsp_dthra dataHoraFimAtendimento,                                        
                            HSP_PROCED.hsp_p_cod_res procedenciaAtendimento,
                            HSP_PROCED.HSP_P_DESCR descricaoProcedenciaAtendimento,
                            CASE 
                                WHEN (HSP.hsp_tpa = 'M' AND HSP.hsp_tiss_tipo_saida = '5') THEN 'Alta clínica' 
                                WHEN HSP.hsp_tpa = 'P' THEN 'Alta Voluntária'
                                WHEN HSP.hsp_tiss_tipo_saida = '3' THEN 'Encaminhamento'
                                WHEN hsp_tpa = 'E' THEN 'Evasão'
                                WHEN hsp_tpa = 'A' THEN 'Ordem Judicial'
                                WHEN hsp_tpa = 'O' THEN 'Óbito'
                                WHEN hsp_tpa = 'N' THEN 'Permanência'
                                WHEN hsp_tiss_tipo_saida  = '1'   THEN 'Retorno'    
                                WHEN hsp_tpa = 'T' THEN 'Transferência'
                                ELSE 'Sem registro no modelo de informação de origem'
                            END descricaoTipodeAltaAtendimento,
                            CASE 
                                WHEN (HSP.hsp_tpa = 'M' AND HSP.hsp_tiss_tipo_saida = '5') THEN '01' 
                                WHEN HSP.hsp_tpa = 'P' THEN '02'
                                WHEN HSP.hsp_tiss_tipo_saida = '3' THEN '03'
                                WHEN hsp_tpa = 'E' THEN '04'
                                WHEN hsp_tpa = 'A' THEN '05'
                                WHEN hsp_tpa = 'O' THEN '06'
                                WHEN hsp_tpa = 'N' THEN '07'
                                WHEN hsp_tiss_tipo_saida  = '1'   THEN '08'    
                                WHEN hsp_tpa = 'T' THEN '09'
                                ELSE '99'
                            END tipodeAltaAtendimento
                        FROM HSP
                        INNER JOIN PAC ON hsp.HSP_PAC = PAC.PAC_REG                                                
                        LEFT JOIN HSP_PROCED ON HSP_PROCED.HSP_P_COD = HSP.hsp_hsp_p_cod
                        WHERE HSP.HSP_NUM = {0} 
                            AND HSP.HSP_PAC = {1}",
                    hspNum,
                    hspPac)
                .FirstOrDefaultAsync();

            // Null when no row matches.
            return atendimento;
        }
        /// <summary>
        /// Lists the encounter's PDG diagnoses whose PDG_STAT is 'A', 'M' or 'P'. A diagnosis needs
        /// a CID row with the same code and type, or it is dropped. The observation comes from DPD
        /// rows of type 'OBS' through a LEFT JOIN. A diagnosis without such a row still appears
        /// with a null note, and one with several such rows appears once per row.
        /// </summary>
        public async Task<List<DiagnosticoAmbulatorialFenretixDTO>> GetDiagnosticosAsync(short hspNum, int hspPac)
        {
            // For tipoDiagnosticoPrincipal, a principal diagnosis ('S') gives 'AD' for pdg_proced
            // 'INT', 'DD' for 'RAL' and otherwise its own pdg_diag_periodo. A non-principal one
            // gives 'CM' when its status is 'P' and an empty string otherwise. Given the WHERE
            // filter, statusDiagnostico comes out 'active' for 'A' and 'unknown' for 'M' and 'P'.
            // tipoDiagnostico is 'Problem List Item' when the patient has any other PDG row, from
            // any encounter, with a non-null status. COUNT(DISTINCT) skips nulls, so a patient
            // with only this diagnosis gets 'Encounter Diagnosis'.
            var diagnosticos = await _context.Set<DiagnosticoAmbulatorialFenretixDTO>()
                .FromSqlRaw(@"SELECT CASE 
                                WHEN (PDG.pdg_principal = 'S' and PDG.pdg_proced = 'INT') THEN 'AD' 
                                WHEN (PDG.pdg_principal = 'S' and PDG.pdg_proced = 'RAL') THEN 'DD' 
                                WHEN (PDG.pdg_principal = 'S' and PDG.pdg_proced = 'RAL') THEN 'DD' 
                                WHEN PDG.pdg_principal = 'S' THEN pdg_diag_periodo
                                WHEN PDG.pdg_stat = 'P' THEN 'CM'	                                
                                ELSE ''
                            END tipoDiagnosticoPrincipal,
                            PDG.PDG_CID codigoDiagnosticoCID,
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
                            PDG.pdg_dthr_reg dataRegistroDiagnostico
                        FROM PDG  
                        INNER JOIN CID ON 
                        	CID.CID_COD = PDG.PDG_CID
                        	AND CID.CID_TIP = PDG.PDG_TIP               
                        LEFT JOIN DPD ON DPD.DPD_PAC_REG = PDG.PDG_PAC 
                                    AND DPD.DPD_PDG_NUM = PDG.PDG_NUM
                                    AND DPD.dpd_tipo = 'OBS'
                        WHERE PDG.PDG_STAT IN ('A', 'M', 'P')
                        AND pdg.pdg_hsp = {0} 
                            AND pdg.pdg_pac = {1}",
                    hspNum,
                    hspPac)
                .ToListAsync();

            // An empty list when the encounter has no diagnosis passing the filter and the CID
            // join.
            return diagnosticos;
        }
        /// <summary>
        /// Lists procedure rows built from SMM items, linked through OSM to the encounter. Every
        /// join is inner, so an item appears only if all of these exist: a GIH row for the
        /// encounter; an RCL row matching on series, OSM number, item number, type and code; and
        /// SMK and PRE entries for its type, code and table. GIH adds no columns, yet each extra
        /// GIH row of the encounter repeats every item once more, as does each extra RCL row per
        /// item.
        /// </summary>
        public async Task<List<ProcedimentoAmbulatorialFenretixDTO>> GetProcedimentosAsync(short hspNum, int hspPac)
        {
            // numeroAutorizacao is read from the item's smm_ctle_cnv when the CNV row's
            // cnv_ind_guia_item is 'S', and from the OSM row's osm_ctle_cnv otherwise. statusLaudo
            // maps RCL_STAT 'X', 'A', 'L' and 'C' and is null for any other value, because that
            // CASE has no ELSE. descricaoProcedimento takes pre_cnv_descr if it is not null, then
            // smk_desc_extendida, then smk_nome.
            var procedimentos = await _context.Set<ProcedimentoAmbulatorialFenretixDTO>()
                .FromSqlRaw(@"SELECT 'AUTH' tipoAutorizacao,
                            CASE WHEN cnv.cnv_ind_guia_item = 'S' THEN SMM.smm_ctle_cnv 
                                ELSE osm.osm_ctle_cnv
                            END numeroAutorizacao,
                            CASE WHEN RCL.RCL_STAT = 'X' THEN 'in-progress'
                                 WHEN RCL.RCL_STAT = 'A' THEN 'preparation'                                 
                                 WHEN RCL.RCL_STAT = 'L' THEN 'completed'
                                 WHEN RCL.RCL_STAT = 'C' THEN 'stopped'
                            END statusLaudo, 
                            SMM.smm_pre_ccv codigoTuss,
                            CASE WHEN PRE.pre_cnv_descr IS NOT NULL THEN PRE.pre_cnv_descr
                                 WHEN SMK.smk_desc_extendida IS NOT NULL THEN SMK.smk_desc_extendida
                                 ELSE SMK.smk_nome
                            END descricaoProcedimento,
                            RCL.rcl_dthr dataExecucaoProcedimento
                        FROM SMM
                        INNER JOIN OSM ON OSM.osm_serie = smm.smm_osm_serie 
                                    AND OSM.osm_num = smm.smm_osm 
                        INNER JOIN HSP ON hsp.hsp_num = osm.osm_hsp_num 
                                    AND hsp.hsp_pac = osm.osm_pac 
                        INNER JOIN GIH ON GIH.gih_pac_reg = hsp.hsp_pac
                                    AND GIH.gih_hsp_num = HSP.hsp_num
                        INNER JOIN RCL ON RCL.RCL_OSM_SERIE = SMM.SMM_OSM_SERIE
                                    AND RCL.RCL_OSM = SMM.SMM_OSM
                                    AND RCL.RCL_SMM = SMM.SMM_NUM
                                    AND RCL.RCL_TPCOD = SMM.SMM_TPCOD
                                    AND RCL.RCL_COD = SMM.SMM_COD
                        INNER JOIN smk ON smk.smk_tipo = SMM.smm_tpcod AND smk.smk_cod = smm.smm_cod 
                        INNER JOIN pre ON pre.pre_smk_tipo = SMM.smm_tpcod 
                                    AND pre.pre_smk_cod = smm.smm_cod 
                                    AND pre.pre_tab_cod = smm.smm_tab_cod
                        INNER JOIN CNV ON CNV.CNV_COD = HSP.HSP_CNV
                        WHERE HSP.HSP_NUM = {0} 
                            AND HSP.HSP_PAC = {1}",
                    hspNum,
                    hspPac)
                .ToListAsync();

            // Empty list when no item passes all joins.
            return procedimentos;
        }
        /// <summary>
        /// Returns the PSV row named by the encounter's hsp_mde, with the CBO of the specialty
        /// whose esm row has esm_default 'S'. tipoProfissionalExecutante is 'TPA' for PSV_TIPO 'F'
        /// or 'P' and 'ADM' for any other value, null included. A professional with no default
        /// specialty yields an empty list. One with several default specialties yields one row per
        /// specialty, so the list is not limited to one entry.
        /// </summary>
        public async Task<List<ProfissionaisAmbulatorialFenretixDTO>> GetProfissionaisAsync(short hspNum, int hspPac)
        {
            var profissionais = await _context.Set<ProfissionaisAmbulatorialFenretixDTO>()
                .FromSqlRaw(@"SELECT CASE WHEN (PSV.PSV_TIPO = 'F' OR PSV.PSV_TIPO = 'P') THEN 'TPA'
			                         ELSE 'ADM'
		                                END	tipoProfissionalExecutante,
                                    PSV.psv_cpf cpfProfissionalExecutante,
                                    ESP.esp_cbo_tiss_3 cboProfissionalExecutante,
                                    PSV.psv_crm crmProfissionalExecutante,
                                    PSV.psv_cod idProfissionalExecutante
                                FROM HSP
                                INNER JOIN PSV 
	                                ON hsp.hsp_mde = psv.psv_cod                                
                                INNER JOIN esm 
	                                ON esm.esm_med = PSV.PSV_COD AND esm.esm_default = 'S' 
                                INNER JOIN esp 
	                                ON esm.esm_esp = esp.esp_cod
                            WHERE HSP.HSP_NUM = {0} 
                                AND HSP.HSP_PAC = {1}",
                    hspNum,
                    hspPac)
                .ToListAsync();

            return profissionais;
        }
        /// <summary>
        /// Turns the encounter's CTL records into one row per measurement. Eleven SELECTs joined by
        /// UNION ALL each emit, for every CTL row of the encounter, a row for one LOINC-coded
        /// measure whose value is present, with a fixed code, description and unit. Height and
        /// weight fall back to PAC_ALT and pac_peso when the CTL column is null, so a patient with
        /// a stored height gets a height row for every CTL row. Example: one CTL row holding only
        /// ctl_peso 70 and ctl_tas 120, with PAC_ALT and pac_peso null, gives two rows: weight in
        /// 'kg' and systolic pressure in 'mm[Hg]'.
        /// </summary>
        public async Task<List<SinalVitalAmbulatorialFenretixDTO>> GetSinaisVitaisAsync(short hspNum, int hspPac)
        {
            // Every branch repeats the same joins, the same encounter filter and the same
            // metodoPosicao CASE, which maps ctl_pos_alt_res_cod 1, 2 and 3 to a code and leaves
            // any other value null. A change to one branch has to be repeated in all eleven. UNION
            // ALL keeps duplicate rows, and without an ORDER BY the row order is not fixed.
            // valorSinais comes from a different column in each branch, and UNION makes the
            // database find one common type for them.
            var sinaisVitais = await _context.Set<SinalVitalAmbulatorialFenretixDTO>()
                .FromSqlRaw(@"-- -- 1. Altura (8302-2)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '8302-2' codigoLoincSinaisVitais,
                                            'Body height' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CASE WHEN CTL.ctl_altura IS NOT NULL THEN CTL.ctl_altura
                                                 ELSE PAC.PAC_ALT
                                            END valorSinais,
                                            'cm' unidadeMedidaSinaisVitais,
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP                                        
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND (CTL.ctl_altura IS NOT NULL OR PAC.PAC_ALT IS NOT NULL)
                                        UNION ALL
                                        -- 2. Perímetro cefálico (9843-4)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '9843-4' codigoLoincSinaisVitais,
                                            'Head Occipital-frontal circumference' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CTL.ctl_pc valorSinais,
                                            'cm' unidadeMedidaSinaisVitais,
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao 
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP                                        
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND CTL.ctl_pc IS NOT NULL
                                        UNION ALL
                                        -- 3. Peso corporal (29463-7)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '29463-7' codigoLoincSinaisVitais,
                                            'Body weight' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CASE WHEN CTL.ctl_peso IS NOT NULL THEN CTL.ctl_peso
                                                 ELSE PAC.pac_peso
                                            END valorSinais, 
                                            'kg' unidadeMedidaSinaisVitais, 
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP                                        
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND (CTL.ctl_peso IS NOT NULL OR PAC.pac_peso IS NOT NULL)
                                        UNION ALL
                                        -- 4. Pressão arterial sistólica (8480-6)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '8480-6' codigoLoincSinaisVitais,
                                            'Systolic blood pressure' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CTL.ctl_tas valorSinais, 
                                            'mm[Hg]' unidadeMedidaSinaisVitais,
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP                                        
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND CTL.ctl_tas IS NOT NULL
                                        UNION ALL
                                        -- 5. Pressão sanguínea diastólica (8462-4)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '8462-4' codigoLoincSinaisVitais,
                                            'Diastolic blood pressure' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CTL.ctl_tad valorSinais, 
                                            'mm[Hg]' unidadeMedidaSinaisVitais,
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP                                        
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND CTL.ctl_tad IS NOT NULL
                                        UNION ALL
                                        -- 6. Circunferência abdominal (8280-0)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '8280-0' codigoLoincSinaisVitais,
                                            'Waist Circumference at umbilicus by Tape measure' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CTL.ctl_cir_abdominal valorSinais, 
                                            'cm' unidadeMedidaSinaisVitais, 
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP                                        
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND CTL.ctl_cir_abdominal IS NOT NULL
                                        UNION ALL
                                        -- 7. Frequência respiratória (9279-1)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '9279-1' codigoLoincSinaisVitais,
                                            'Respiratory rate' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CTL.ctl_resp valorSinais,
                                            '/min' unidadeMedidaSinaisVitais,
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP                                        
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND CTL.ctl_resp IS NOT NULL
                                        UNION ALL
                                        -- 8. Frequência cardíaca (8867-4)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '8867-4' codigoLoincSinaisVitais,
                                            'Heart rate' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CTL.ctl_fc valorSinais, 
                                            '/min' unidadeMedidaSinaisVitais,
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP                                        
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND CTL.ctl_fc IS NOT NULL
                                        UNION ALL
                                        -- 9. Saturação de Oxigênio (2708-6)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '2708-6' codigoLoincSinaisVitais,
                                            'Oxygen saturation in Arterial blood' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CTL.ctl_sato2 valorSinais, 
                                            '%' unidadeMedidaSinaisVitais,
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP                                        
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND CTL.ctl_sato2 IS NOT NULL
                                        UNION ALL
                                        -- 10. Temperatura corporal (8310-5)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '8310-5' codigoLoincSinaisVitais,
                                            'Body temperature' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CTL.ctl_temp valorSinais,
                                            'Cel' unidadeMedidaSinaisVitais,
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP                                        
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND CTL.ctl_temp IS NOT NULL
                                        UNION ALL
                                        -- 11. IMC (39156-5)
                                        SELECT
                                            'final' statusSinaisVitais,
                                            '39156-5' codigoLoincSinaisVitais,
                                            'Body mass index (BMI) [Ratio]' descricaoCodigoLoinc,
                                            CTL.ctl_dthr_reg dataHoraRegistroSinaisVitais,
                                            CTL.ctl_imc valorSinais, 
                                            'kg/m2' unidadeMedidaSinaisVitais,
                                            CASE 
                                                WHEN CTL.ctl_pos_alt_res_cod = 1 THEN 'LA11868-9'
                                                WHEN CTL.ctl_pos_alt_res_cod = 2 THEN 'LA11869-7'
                                                WHEN CTL.ctl_pos_alt_res_cod = 3 THEN 'LA11870-5'
                                            END metodoPosicao
                                        FROM
                                            CTL
                                        INNER JOIN PAC ON PAC.PAC_REG = CTL.CTL_PAC
                                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG AND HSP.HSP_NUM = CTL.CTL_HSP
                                        WHERE
                                            HSP.HSP_NUM = {0} 
                                            AND HSP.HSP_PAC = {1}
                                            AND CTL.ctl_imc IS NOT NULL",
                    hspNum,
                    hspPac)
                .ToListAsync();

            // Empty when the encounter has no CTL rows, or when none of them carries a value and
            // the patient has no stored height or weight.
            return sinaisVitais;
        }
        /// <summary>
        /// Lists the APP records of the encounter's patient. APP is linked to HSP only through the
        /// patient, so the encounter number just has to exist for that patient, and the records are
        /// not narrowed to that encounter. The WHERE keeps app_status 'A', so statusAlergia always
        /// comes out 'active'. Confirmation maps 'S', 'C', 'R' and 'E' and turns anything else into
        /// 'entered-in-error'. Gravity maps 'L', 'G' and 'I' and turns anything else into
        /// 'unable-to-assess'. TAP is an inner join; tpa_rnds, ale_rnds and pat are LEFT joins, so
        /// misses there give nulls.
        /// </summary>
        public async Task<List<AlergiaAmbulatorialDTO>> GetAlergiasAsync(short hspNum, int hspPac)
        {
            // When ale_rnds_tipo_alergia_cod is 3, codigoAlergia takes ALE_RNDS_CODIGO_VACINA,
            // siglaVacina the internal name, and dataAplicacaoVacina and observacaoVacina the
            // record's date and note. For any other value those last two are null. Otherwise
            // codigoAlergia and siglaVacina take the internal and display names. When a name is
            // null they fall back to scalar subqueries that read the CATMAT code and
            // cad_catmat_princ_atv through BUL and BPT for the record's pat. Such a subquery gives
            // null when nothing matches and a database error when more than one row matches.
            var alergias = await _context.Set<AlergiaAmbulatorialDTO>()
                .FromSqlRaw(@"SELECT    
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
                       tpa_rnds.tpa_rnds_nome_interno categoriaSubstanciaAlergia,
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
                        END  codigoAlergia, 
                       ale_rnds.ale_rnds_nome_exibicao descricaoAlergia,
                       app.app_reg_dthr dataRegistroAlergia,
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
                        LEFT JOIN tpa_rnds ON (tpa_rnds.tpa_rnds_cod = tap.tap_tpa_rnds_cod)
                        LEFT JOIN ale_rnds ON (ale_rnds.ale_rnds_cod = app.app_ale_rnds_cod)
                        LEFT JOIN pat ON (pat_cod = app.app_pat_cod)
                        INNER JOIN PAC ON PAC.PAC_REG = APP.app_pac_reg
                        INNER JOIN HSP ON HSP.HSP_PAC = PAC.PAC_REG
                   WHERE (app_status = 'A') 
                        AND HSP.HSP_NUM = {0}
                        AND HSP.HSP_PAC = {1}",
                    hspNum,
                    hspPac)
                .ToListAsync();

            // Empty when the patient has no APP record with status 'A' or the encounter does not
            // exist for that patient.
            return alergias;
        }
        /// <summary>
        /// Lists PSC rows with PSV, CATMAT, RNDS unit and RNDS route data. PSC is tied to HSP only
        /// by patient, and psc_hsp is returned rather than filtered on. The list therefore holds
        /// the patient's rows from every encounter, each carrying its own psc_hsp. Every join is
        /// inner, so a row is left out if any joined entry is missing: MAT, BUL, BUN, RNDS unit,
        /// CATMAT, PSV, BVI or RNDS route. A MAT with several BUL rows appears once per row.
        /// </summary>
        public async Task<List<MedicamentoAmbulatorialDTO>> GetMedicamentosAsync(short hspNum, int hspPac)
        {
            // Columns keep their database names without aliases, so the DTO must map exactly these
            // names, and the SELECT list and the DTO have to change together.
            var medicamentos = await _context.Set<MedicamentoAmbulatorialDTO>()
                .FromSqlRaw(@"SELECT psc_pac, psc_hsp, psc_num, psc_tip, bul_catmat_cod, 
                               psv_crm, psv_cpf, psv_nome, psc_med, psc_dhini, 
                               cad_catmat.cad_catmat_cod, und_med_rnds_cod, cad_catmat_princ_atv, cad_catmat_formfarm, 
                               bvi_via_rnds_cod, via_rnds_descricao, psc_txt, psc_dur_trat, psc_obs  
                        FROM psc 
                            inner join mat ON (psc_cod = mat_cod)
                            inner join bul ON (bul.bul_mat_cod = mat.mat_cod)
                            inner join bun ON (BUN.BUN_COD = BUL.BUL_UNID)
                            INNER JOIN und_med_rnds ON (und_med_rnds.und_med_rnds_cod = BUN.bun_und_med_rnds_cod)
                            inner join cad_catmat ON (cad_catmat.cad_catmat_cod = bul.bul_catmat_cod)
                            inner join psv ON (psc_med = psv_cod)
                            inner join bvi ON (bvi_cod = psc_via)
                            inner join via_rnds ON (bvi_via_rnds_cod = via_rnds_cod)
                            inner join HSP on (HSP.HSP_PAC = PSC.psc_pac)
                        WHERE HSP.HSP_NUM = {0}
                            AND HSP.HSP_PAC = {1}",
                    hspNum,
                    hspPac)
                .ToListAsync();

            // Empty when none of the patient's PSC rows passes all joins.
            return medicamentos;
        }
        /// <summary>
        /// Returns the DPD rows linked to the PDG rows of the encounter's patient, with
        /// dpd_tipo_cons_res and dpd_conduta_status. PDG is tied to HSP only by patient, with no
        /// condition on pdg_hsp, so rows from the patient's other encounters come back too. No
        /// dpd_tipo filter is applied, so the 'OBS' rows that GetDiagnosticosAsync reads as
        /// diagnosis observations also appear here. A PDG row without DPD rows contributes nothing,
        /// because that join is inner.
        /// </summary>
        public async Task<List<PlanoCuidadoAmbulatorialDTO>> GetPlanosCuidadoAsync(short hspNum, int hspPac)
        {
            var planosCuidado = await _context.Set<PlanoCuidadoAmbulatorialDTO>()
                .FromSqlRaw(@"SELECT dpd.dpd_descr, dpd.dpd_tipo_cons_res, dpd.dpd_conduta_status
                       FROM pdg 
                            INNER JOIN dpd ON (dpd.dpd_pdg_num = pdg.pdg_num and dpd.dpd_pac_reg = pdg.pdg_pac)   
                            inner join HSP on (HSP.HSP_PAC = pdg.pdg_pac)
                        WHERE HSP.HSP_NUM = {0}
                            AND HSP.HSP_PAC = {1}",
                    hspNum,
                    hspPac)
                .ToListAsync();

            // Empty when the patient has no PDG row with DPD rows or the encounter does not exist
            // for that patient.
            return planosCuidado;
        }
    }
}
