using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace worker_rac.DTOs
{
    /// <summary>
    /// Assistencial allergy and vaccine fields, with the same aliases as the ambulatorial DTO.
    /// </summary>
    public class AlergiaAssistencialDTO
    {

        /// <summary>
        /// Status da alergia
        /// </summary>
        [Column("statusAlergia")]
        public string statusAlergia { get; set; }

        /// <summary>
        /// Confirmação da alergia
        /// </summary>
        [Column("confirmacaoAlergia")]
        public string confirmacaoAlergia { get; set; }

        /// <summary>
        /// Categoria da Substancia da alergia
        /// </summary>
        [Column("categoriaSubstanciaAlergia")]
        public string categoriaSubstanciaAlergia { get; set; }

        /// <summary>
        /// Gravidade da alergia
        /// </summary>
        [Column("gravivadeAlergia")]
        public string gravidadeAlergia { get; set; }

        /// <summary>
        /// Código da alergia
        /// </summary>
        [Column("codigoAlergia")]
        public string codigoAlergia { get; set; }

        /// <summary>
        /// Descrição da Alergia
        /// </summary>
        [Column("descricaoAlergia")]
        public string descricaoAlergia { get; set; }

        /// <summary>
        /// Data do Registro da alergia
        /// </summary>
        [Column("dataRegistroAlergia")]
        public DateTime? dataRegistroAlergia { get; set; }

        /// <summary>
        /// Sigla da Vacina
        /// </summary>
        [Column("siglaVacina")]
        public string siglaVacina { get; set; }

        /// <summary>
        /// Data de Aplicação da Vacina
        /// </summary>
        [Column("dataAplicacaoVacina")]
        public DateTime? dataAplicacaoVacina { get; set; }

        /// <summary>
        /// Observação da Vacina
        /// </summary>
        [Column("observacaoVacina")]
        public string observacaoVacina { get; set; }



    }
}
