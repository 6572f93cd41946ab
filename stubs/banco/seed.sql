-- Conteúdo do banco stand-in (não é dado de teste): configuração do worker, um convênio integrado
-- ao RES Fenretix e um atendimento OSM (assistencial) e um HSP (ambulatorial) finalizados ontem,
-- cada um com as linhas que as dez consultas do seu repositório juntam.
SET @dia = CAST(CURDATE() - INTERVAL 1 DAY AS DATETIME) + INTERVAL 10 HOUR;

INSERT INTO INI (INI_ING_COD, INI_COD, INI_VALOR) VALUES
    ('SMART', 'RSP_INTER', '1'), ('SMART', 'RSP_PERIOD', '30'), ('SMART', 'RSP_PERDMA', 'D');
INSERT INTO CNT (CNT_TIPO, CNT_SERIE, CNT_NUM) VALUES ('NWA', 0, 0);

INSERT INTO CNV (CNV_COD, cnv_ind_guia_item) VALUES ('10', 'S');
INSERT INTO cnv_parm (cnv_p_cnv_cod, cnv_p_id, cnv_p_valor) VALUES ('10', 'INTEGRACAO_RES', '1');
INSERT INTO its (its_codigo, its_desc, its_ativo) VALUES ('RESFENRETIX', 'RES Fenretix', 'S');
INSERT INTO uin (uin_cod, uin_its_cod, uin_gcc_cod, uin_ativo) VALUES (1, 'RESFENRETIX', '1', 'S');
INSERT INTO pin (PIN_INT_COD, PIN_CONFIG, PIN_VALOR, PIN_GR_SES, PIN_DTHR_ALT, pin_gcc_cod) VALUES
    ('RESFENRETIX', 'URL_GENERICA', 'http://127.0.0.1:5081/', 0, NOW(), '1'),
    ('RESFENRETIX', 'KEY', 'chave-local-rac', 0, NOW(), '1'),
    ('RESFENRETIX', 'CLIENT_KEY', 'cliente-rac', 0, NOW(), '1'),
    ('RESFENRETIX', 'CLIENT_SECRET', 'segredo-rac', 0, NOW(), '1'),
    ('RESFENRETIX', 'OID', '2.16.840.1.113883.3.9999', 0, NOW(), '1'),
    ('RESFENRETIX', 'RAC_ESTRUTURADA', '1', 0, NOW(), '1');
INSERT INTO TEMPLATE_FENRETIX (TP_PIN_INT_COD, TP_PIN_CONFIG, TP_VERSAO, TP_TEMPLATE, TP_DTHR) VALUES
    ('RESFENRETIX', 'RAC_ESTRUTURADA', 1, 'rac-estruturada-v1', NOW());

INSERT INTO emp (emp_cod, EMP_CNES) VALUES (1, '1234567');
INSERT INTO str (str_cod, str_str_cod, str_emp_cod) VALUES ('S0', NULL, 1), ('S1', 'S0', NULL);
INSERT INTO PAC (PAC_REG, PAC_NUMCPF, PAC_ALT, pac_peso) VALUES
    (1001, '12345678901', 172, 70), (1002, '98765432100', 160, 55);
INSERT INTO HSP_PROCED (HSP_P_COD, hsp_p_cod_res, HSP_P_DESCR) VALUES ('P1', '01', 'Demanda espontânea');

INSERT INTO OSM (OSM_SERIE, OSM_NUM, OSM_CNV, OSM_PAC, OSM_DTHR, osm_atend, osm_str, osm_mod_assis, osm_ind_urg,
                 osm_tiss_tipo_saida, OSM_CID_COD, osm_hsp_p_cod, osm_ctle_cnv, osm_hsp_num) VALUES
    (1, 500, '10', 1001, @dia, 'ASS', 'S1', '01', 'N', '5', 'J18', 'P1', 'CTL500', NULL),
    (2, 600, '10', 1002, @dia, 'AMB', 'S1', '01', 'N', '5', 'I10', 'P1', 'CTL600', 7);
INSERT INTO FLE (fle_osm_serie, fle_osm_num, FLE_STATUS, fle_dthr_atendimento, fle_dthr_final) VALUES
    (1, 500, 'X', @dia, @dia + INTERVAL 2 HOUR);
INSERT INTO HSP (HSP_PAC, HSP_NUM, HSP_CNV, HSP_DTHRE, hsp_dthra, hsp_trat_int, hsp_modalidade, hsp_str_cod,
                 hsp_mod_ass, hsp_tipo, hsp_hsp_p_cod, hsp_tpa, hsp_tiss_tipo_saida, hsp_mde) VALUES
    (1002, 7, '10', @dia, @dia + INTERVAL 1 HOUR, 'T', 'AM', 'S1', '01', 'E', 'P1', 'M', '5', 20);
INSERT INTO GIH (gih_pac_reg, gih_hsp_num) VALUES (1002, 7);

INSERT INTO CID (CID_COD, CID_TIP, CID_NOME) VALUES ('J18', 'X', 'Pneumonia'), ('I10', 'X', 'Hipertensão essencial');
INSERT INTO PDG (PDG_PAC, PDG_NUM, PDG_CID, PDG_TIP, PDG_STAT, pdg_principal, pdg_pri, PDG_DIAG_PERIODO,
                 pdg_dthr_reg, PDG_HSP, pdg_proced) VALUES
    (1001, 1, 'J18', 'X', 'A', 'S', 0, NULL, @dia, 0, NULL),
    (1002, 1, 'I10', 'X', 'A', 'S', 0, 'pre-op', @dia, 7, 'INT');
INSERT INTO DPD (DPD_PAC_REG, DPD_PDG_NUM, dpd_tipo, dpd_descr, dpd_tipo_cons_res, dpd_conduta_status) VALUES
    (1001, 1, 'OBS', 'Repouso e hidratação', '01', 'A'), (1002, 1, 'OBS', 'Controle pressórico', '01', 'R');

INSERT INTO SMM (SMM_OSM_SERIE, SMM_OSM, SMM_NUM, SMM_MED, SMM_TPCOD, SMM_COD, smm_senha, smm_ctle_cnv,
                 smm_pre_ccv, smm_tab_cod) VALUES
    (1, 500, 1, 20, 'LAB', 'HEM', 'SENHA500', NULL, '40304361', 'T1'),
    (2, 600, 1, 20, 'LAB', 'HEM', NULL, 'GUIA600', '40304361', 'T1');
INSERT INTO RCL (RCL_OSM_SERIE, RCL_OSM, RCL_SMM, RCL_TPCOD, RCL_COD, RCL_STAT, rcl_dthr) VALUES
    (1, 500, 1, 'LAB', 'HEM', 'L', @dia), (2, 600, 1, 'LAB', 'HEM', 'L', @dia);
INSERT INTO smk (smk_tipo, smk_cod, smk_nome, smk_desc_extendida) VALUES ('LAB', 'HEM', 'Hemograma', 'Hemograma completo');
INSERT INTO pre (pre_smk_tipo, pre_smk_cod, pre_tab_cod, pre_cnv_descr) VALUES ('LAB', 'HEM', 'T1', 'Hemograma com plaquetas');

INSERT INTO PSV (PSV_COD, PSV_TIPO, psv_cpf, psv_crm, psv_nome) VALUES (20, 'M', '11122233344', 12345, 'Ana Souza');
INSERT INTO esp (esp_cod, esp_cbo_tiss_3) VALUES (1, '225125');
INSERT INTO esm (esm_med, esm_esp, esm_default) VALUES (20, 1, 'S');

INSERT INTO CTL (CTL_PAC, CTL_HSP, CTL_DTHR, ctl_dthr_reg, ctl_altura, ctl_pc, ctl_peso, ctl_tas, ctl_tad,
                 ctl_cir_abdominal, ctl_resp, ctl_fc, ctl_sato2, ctl_temp, ctl_imc, ctl_pos_alt_res_cod) VALUES
    (1001, NULL, @dia, @dia, 172, NULL, 70, 120, 80, 88, 16, 72, 98, 36.5, 23.7, 1),
    (1002, 7, @dia, @dia, 160, NULL, 55, 130, 85, NULL, 18, 80, 97, 36.8, 21.5, 2);

INSERT INTO tpa_rnds (tpa_rnds_cod, tpa_rnds_nome_interno) VALUES (1, 'medication');
INSERT INTO tap (tap_cod, tap_tpa_rnds_cod, tap_tem_pat, tap_tipo) VALUES (1, 1, 'S', 'A');
INSERT INTO ale_rnds (ale_rnds_cod, ale_rnds_tipo_alergia_cod, ALE_RNDS_CODIGO_VACINA, ale_rnds_nome_interno,
                      ale_rnds_nome_exibicao) VALUES (1, 1, NULL, 'DIPIRONA', 'Dipirona');
INSERT INTO pat (pat_cod) VALUES (1);
INSERT INTO app (app_pac_reg, app_tap_cod, app_status, app_confirmacao, app_gravidade, app_ale_rnds_cod,
                 app_pat_cod, app_reg_dthr, app_obs, app_hsp_num) VALUES
    (1001, 1, 'A', 'C', 'G', 1, 1, @dia, NULL, NULL), (1002, 1, 'A', 'C', 'L', 1, 1, @dia, NULL, NULL);

INSERT INTO cad_catmat (cad_catmat_cod, cad_catmat_princ_atv, cad_catmat_formfarm) VALUES
    ('BR0267627', 'Dipirona sódica 500 mg/ml', 'Solução injetável');
INSERT INTO mat (mat_cod) VALUES ('M1');
INSERT INTO und_med_rnds (und_med_rnds_cod) VALUES (1);
INSERT INTO bun (bun_cod, bun_und_med_rnds_cod) VALUES ('AMP', 1);
INSERT INTO bul (bul_med, bul_mat_cod, bul_catmat_cod, bul_unid) VALUES (1, 'M1', 'BR0267627', 'AMP');
INSERT INTO BPT (BPT_BUL_MED, BPT_PAT_COD) VALUES (1, 1);
INSERT INTO via_rnds (via_rnds_cod, via_rnds_descricao) VALUES ('IV', 'Intravenosa');
INSERT INTO bvi (bvi_cod, bvi_via_rnds_cod) VALUES (1, 'IV');
INSERT INTO psc (psc_pac, psc_hsp, psc_num, psc_tip, psc_med, psc_dhini, psc_cod, psc_via, psc_txt, psc_dur_trat,
                 psc_obs) VALUES
    (1001, 0, 1, 'M', 20, @dia, 'M1', 1, 'Dipirona 1 g se dor', 3, NULL),
    (1002, 7, 1, 'A', 20, @dia, 'M1', 1, 'Dipirona 500 mg', 0, NULL);
