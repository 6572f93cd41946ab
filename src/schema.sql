-- Esquema do banco do hospital lido e gravado pelo worker RAC: só as tabelas e colunas que o SQL
-- dos repositórios, do FenretixConnect, do LogNwaRspService e os mapeamentos dos contextos citam.
-- Tipos aceitos pelo SQL Server e pelo MariaDB.

-- CONFIGURAÇÃO
CREATE TABLE INI (
    INI_ING_COD VARCHAR(20) NOT NULL,
    INI_COD VARCHAR(30) NOT NULL,
    INI_VALOR VARCHAR(100),
    PRIMARY KEY (INI_ING_COD, INI_COD)
);

CREATE TABLE CNT (
    CNT_TIPO VARCHAR(3) NOT NULL,
    CNT_SERIE SMALLINT NOT NULL,
    CNT_NUM INT,
    PRIMARY KEY (CNT_TIPO, CNT_SERIE)
);

CREATE TABLE its (
    its_codigo VARCHAR(20) NOT NULL PRIMARY KEY,
    its_desc VARCHAR(100),
    its_ativo CHAR(1)
);

CREATE TABLE uin (
    uin_cod INT NOT NULL PRIMARY KEY,
    uin_its_cod VARCHAR(20),
    uin_gcc_cod VARCHAR(10),
    uin_ativo CHAR(1)
);

CREATE TABLE pin (
    PIN_INT_COD VARCHAR(20) NOT NULL,
    PIN_CONFIG VARCHAR(50) NOT NULL,
    PIN_VALOR TEXT NOT NULL,
    PIN_GR_SES INT NOT NULL,
    PIN_DTHR_ALT DATETIME NOT NULL,
    pin_gcc_cod VARCHAR(10),
    PRIMARY KEY (PIN_INT_COD, PIN_CONFIG)
);

CREATE TABLE TEMPLATE_FENRETIX (
    TP_PIN_INT_COD VARCHAR(20) NOT NULL,
    TP_PIN_CONFIG VARCHAR(50) NOT NULL,
    TP_VERSAO INT NOT NULL,
    TP_TEMPLATE TEXT NOT NULL,
    TP_DTHR DATETIME NOT NULL,
    PRIMARY KEY (TP_PIN_INT_COD, TP_PIN_CONFIG, TP_VERSAO)
);

-- CONVÊNIO
CREATE TABLE CNV (
    CNV_COD VARCHAR(10) NOT NULL PRIMARY KEY,
    cnv_ind_guia_item CHAR(1)
);

CREATE TABLE cnv_parm (
    cnv_p_cnv_cod VARCHAR(10) NOT NULL,
    cnv_p_id VARCHAR(30) NOT NULL,
    cnv_p_valor VARCHAR(50),
    PRIMARY KEY (cnv_p_cnv_cod, cnv_p_id)
);

-- LOG DE ENVIO
CREATE TABLE nwa (
    NWA_ID INT NOT NULL PRIMARY KEY,
    NWA_DESCRICAO VARCHAR(200),
    NWA_XML TEXT
);

CREATE TABLE res_fenretix (
    rsp_pac INT NOT NULL,
    rsp_num INT NOT NULL,
    rsp_hsp SMALLINT,
    rsp_cth INT,
    rsp_osm_serie SMALLINT,
    rsp_osm_num INT,
    rsp_dthr DATETIME,
    rsp_dthr_geracao DATETIME,
    rsp_dthr_envio DATETIME,
    rsp_status CHAR(1),
    rsp_mensagem VARCHAR(1000),
    rsp_usr_login CHAR(10) NOT NULL DEFAULT 'ALNORA',
    rsp_nwa_id_envio INT,
    rsp_nwa_id_retorno INT,
    rsp_ntentativa INT DEFAULT 0,
    rsp_dthr_reenvio DATETIME,
    rsp_perfil CHAR(1) NOT NULL,
    PRIMARY KEY (rsp_pac, rsp_num)
);

-- ESTABELECIMENTO
CREATE TABLE emp (
    emp_cod INT NOT NULL PRIMARY KEY,
    EMP_CNES VARCHAR(10)
);

CREATE TABLE str (
    str_cod VARCHAR(10) NOT NULL PRIMARY KEY,
    str_str_cod VARCHAR(10),
    str_emp_cod INT
);

-- PACIENTE E ATENDIMENTO
CREATE TABLE PAC (
    PAC_REG INT NOT NULL PRIMARY KEY,
    PAC_NUMCPF VARCHAR(11),
    PAC_ALT FLOAT(53),
    pac_peso FLOAT(53)
);

CREATE TABLE HSP_PROCED (
    HSP_P_COD VARCHAR(10) NOT NULL PRIMARY KEY,
    hsp_p_cod_res VARCHAR(10),
    HSP_P_DESCR VARCHAR(100)
);

CREATE TABLE OSM (
    OSM_SERIE SMALLINT NOT NULL,
    OSM_NUM INT NOT NULL,
    OSM_CNV VARCHAR(10),
    OSM_PAC INT,
    OSM_DTHR DATETIME,
    osm_atend VARCHAR(3),
    osm_str VARCHAR(10),
    osm_mod_assis VARCHAR(10),
    osm_ind_urg CHAR(1),
    osm_tiss_tipo_saida VARCHAR(2),
    OSM_CID_COD VARCHAR(10),
    osm_hsp_p_cod VARCHAR(10),
    osm_ctle_cnv VARCHAR(20),
    osm_hsp_num SMALLINT,
    PRIMARY KEY (OSM_SERIE, OSM_NUM)
);

CREATE TABLE FLE (
    fle_osm_serie SMALLINT NOT NULL,
    fle_osm_num INT NOT NULL,
    FLE_STATUS CHAR(1),
    fle_dthr_atendimento DATETIME,
    fle_dthr_final DATETIME
);

CREATE TABLE HSP (
    HSP_PAC INT NOT NULL,
    HSP_NUM SMALLINT NOT NULL,
    HSP_CNV VARCHAR(10),
    HSP_DTHRE DATETIME,
    hsp_dthra DATETIME,
    hsp_trat_int CHAR(1),
    hsp_modalidade VARCHAR(2),
    hsp_str_cod VARCHAR(10),
    hsp_mod_ass VARCHAR(10),
    hsp_tipo CHAR(1),
    hsp_hsp_p_cod VARCHAR(10),
    hsp_tpa CHAR(1),
    hsp_tiss_tipo_saida VARCHAR(2),
    hsp_mde INT,
    PRIMARY KEY (HSP_PAC, HSP_NUM)
);

CREATE TABLE GIH (
    gih_pac_reg INT NOT NULL,
    gih_hsp_num SMALLINT NOT NULL
);

-- DIAGNÓSTICOS
CREATE TABLE CID (
    CID_COD VARCHAR(10) NOT NULL,
    CID_TIP CHAR(1) NOT NULL,
    CID_NOME VARCHAR(200),
    PRIMARY KEY (CID_COD, CID_TIP)
);

CREATE TABLE PDG (
    PDG_PAC INT NOT NULL,
    PDG_NUM INT NOT NULL,
    PDG_CID VARCHAR(10),
    PDG_TIP CHAR(1),
    PDG_STAT CHAR(1),
    pdg_principal CHAR(1),
    pdg_pri INT,
    PDG_DIAG_PERIODO VARCHAR(20),
    pdg_dthr_reg DATETIME,
    PDG_HSP SMALLINT,
    pdg_proced VARCHAR(10),
    PRIMARY KEY (PDG_PAC, PDG_NUM)
);

CREATE TABLE DPD (
    DPD_PAC_REG INT NOT NULL,
    DPD_PDG_NUM INT NOT NULL,
    dpd_tipo VARCHAR(10),
    dpd_descr VARCHAR(500),
    dpd_tipo_cons_res VARCHAR(20),
    dpd_conduta_status CHAR(1)
);

-- PROCEDIMENTOS
CREATE TABLE SMM (
    SMM_OSM_SERIE SMALLINT NOT NULL,
    SMM_OSM INT NOT NULL,
    SMM_NUM INT NOT NULL,
    SMM_MED INT,
    SMM_TPCOD VARCHAR(10),
    SMM_COD VARCHAR(10),
    smm_senha VARCHAR(20),
    smm_ctle_cnv VARCHAR(20),
    smm_pre_ccv VARCHAR(20),
    smm_tab_cod VARCHAR(10),
    PRIMARY KEY (SMM_OSM_SERIE, SMM_OSM, SMM_NUM)
);

CREATE TABLE RCL (
    RCL_OSM_SERIE SMALLINT,
    RCL_OSM INT,
    RCL_SMM INT,
    RCL_TPCOD VARCHAR(10),
    RCL_COD VARCHAR(10),
    RCL_STAT CHAR(1),
    rcl_dthr DATETIME
);

CREATE TABLE smk (
    smk_tipo VARCHAR(10) NOT NULL,
    smk_cod VARCHAR(10) NOT NULL,
    smk_nome VARCHAR(100),
    smk_desc_extendida VARCHAR(500),
    PRIMARY KEY (smk_tipo, smk_cod)
);

CREATE TABLE pre (
    pre_smk_tipo VARCHAR(10) NOT NULL,
    pre_smk_cod VARCHAR(10) NOT NULL,
    pre_tab_cod VARCHAR(10) NOT NULL,
    pre_cnv_descr VARCHAR(200),
    PRIMARY KEY (pre_smk_tipo, pre_smk_cod, pre_tab_cod)
);

-- PROFISSIONAIS
CREATE TABLE PSV (
    PSV_COD INT NOT NULL PRIMARY KEY,
    PSV_TIPO CHAR(1),
    psv_cpf VARCHAR(11),
    psv_crm INT,
    psv_nome VARCHAR(100)
);

CREATE TABLE esp (
    esp_cod INT NOT NULL PRIMARY KEY,
    esp_cbo_tiss_3 VARCHAR(10)
);

CREATE TABLE esm (
    esm_med INT NOT NULL,
    esm_esp INT NOT NULL,
    esm_default CHAR(1),
    PRIMARY KEY (esm_med, esm_esp)
);

-- SINAIS VITAIS
CREATE TABLE CTL (
    CTL_PAC INT NOT NULL,
    CTL_HSP SMALLINT,
    CTL_DTHR DATETIME,
    ctl_dthr_reg DATETIME,
    ctl_altura FLOAT(53),
    ctl_pc FLOAT(53),
    ctl_peso FLOAT(53),
    ctl_tas FLOAT(53),
    ctl_tad FLOAT(53),
    ctl_cir_abdominal FLOAT(53),
    ctl_resp FLOAT(53),
    ctl_fc FLOAT(53),
    ctl_sato2 FLOAT(53),
    ctl_temp FLOAT(53),
    ctl_imc FLOAT(53),
    ctl_pos_alt_res_cod INT
);

-- ALERGIAS
CREATE TABLE tpa_rnds (
    tpa_rnds_cod INT NOT NULL PRIMARY KEY,
    tpa_rnds_nome_interno VARCHAR(50)
);

CREATE TABLE tap (
    tap_cod INT NOT NULL PRIMARY KEY,
    tap_tpa_rnds_cod INT,
    tap_tem_pat CHAR(1),
    tap_tipo CHAR(1)
);

CREATE TABLE ale_rnds (
    ale_rnds_cod INT NOT NULL PRIMARY KEY,
    ale_rnds_tipo_alergia_cod INT,
    ALE_RNDS_CODIGO_VACINA VARCHAR(20),
    ale_rnds_nome_interno VARCHAR(100),
    ale_rnds_nome_exibicao VARCHAR(200)
);

CREATE TABLE pat (
    pat_cod INT NOT NULL PRIMARY KEY
);

CREATE TABLE app (
    app_pac_reg INT NOT NULL,
    app_tap_cod INT,
    app_status CHAR(1),
    app_confirmacao CHAR(1),
    app_gravidade CHAR(1),
    app_ale_rnds_cod INT,
    app_pat_cod INT,
    app_reg_dthr DATETIME,
    app_obs VARCHAR(500),
    app_hsp_num SMALLINT
);

-- MEDICAMENTOS
CREATE TABLE cad_catmat (
    cad_catmat_cod VARCHAR(20) NOT NULL PRIMARY KEY,
    cad_catmat_princ_atv VARCHAR(200),
    cad_catmat_formfarm VARCHAR(100)
);

CREATE TABLE mat (
    mat_cod VARCHAR(20) NOT NULL PRIMARY KEY
);

CREATE TABLE und_med_rnds (
    und_med_rnds_cod INT NOT NULL PRIMARY KEY
);

CREATE TABLE bun (
    bun_cod VARCHAR(10) NOT NULL PRIMARY KEY,
    bun_und_med_rnds_cod INT
);

CREATE TABLE bul (
    bul_med INT NOT NULL PRIMARY KEY,
    bul_mat_cod VARCHAR(20),
    bul_catmat_cod VARCHAR(20),
    bul_unid VARCHAR(10)
);

CREATE TABLE BPT (
    BPT_BUL_MED INT NOT NULL,
    BPT_PAT_COD INT NOT NULL
);

CREATE TABLE via_rnds (
    via_rnds_cod VARCHAR(10) NOT NULL PRIMARY KEY,
    via_rnds_descricao VARCHAR(100)
);

CREATE TABLE bvi (
    bvi_cod INT NOT NULL PRIMARY KEY,
    bvi_via_rnds_cod VARCHAR(10)
);

CREATE TABLE psc (
    psc_pac INT NOT NULL,
    psc_hsp SMALLINT NOT NULL,
    psc_num SMALLINT NOT NULL,
    psc_tip CHAR(1),
    psc_med INT,
    psc_dhini DATETIME,
    psc_cod VARCHAR(20),
    psc_via INT,
    psc_txt VARCHAR(1000),
    psc_dur_trat INT,
    psc_obs VARCHAR(500),
    PRIMARY KEY (psc_pac, psc_hsp, psc_num)
);
