/*
 * Builds an in-memory lookup table of event codes and their descriptions once per instance. The
 * constructor fills it from hard-coded rows, and each row becomes an ExpandoObject with the fields
 * cod_evento and descricao_evento. Callers read row.cod_evento through dynamic, or look the keys
 * up by casting the row to IDictionary<string, object>. Code outside the class cannot replace the
 * list because its setter is private.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using DalneBex.Modelos;
using DalneBex.Utilitarios;

namespace DalneBex.Tabelas_Virtuais
{
    public class CodigoEventoDFe
    {
        public List<ExpandoObject> TabelaVirtualCodEventosDFe { get; private set; }

        public CodigoEventoDFe()
        {
            PopularTabelVirtualEventoDFe();
        }

        private void PopularTabelVirtualEventoDFe()
        {
            string[] campos = { "cod_evento", "descricao_evento" };
            var linhasTabela = new List<string[]>();

            // Codes are strings and keep the order written here, not sorted order: 610600 comes
            // before 610501, so a lookup must scan the whole list rather than bisect it.
            linhasTabela.Add(new[] { "110110", "Carta de Correção" });
            linhasTabela.Add(new[] { "110111", "Cancelamento" });
            linhasTabela.Add(new[] { "110112", "Encerramento Homologado" });
            linhasTabela.Add(new[] { "110113", "Evento prévio de emissão em contingência(EPEC) CT-e" });                        
            linhasTabela.Add(new[] { "110114", "Inclusão de Condutor" });
            linhasTabela.Add(new[] { "110140", "Evento prévio de emissão em contingência(EPEC) NF-e" });
            linhasTabela.Add(new[] { "110160", "Registro Multimodal" });
            linhasTabela.Add(new[] { "210200", "Confirmação da Operação" });
            linhasTabela.Add(new[] { "210210", "Ciência da Operação" });
            linhasTabela.Add(new[] { "210220", "Desconhecimento da Operação" });
            linhasTabela.Add(new[] { "210240", "Operação não Realizada" });
            linhasTabela.Add(new[] { "310620", "Registro de Passagem" });
            linhasTabela.Add(new[] { "510620", "Registro de Passagem BRID" });
            linhasTabela.Add(new[] { "610600", "CT-e Autorizado para NF-e" });
            linhasTabela.Add(new[] { "610501", "Registro de Passagem para NF-e Cancelado" });
            linhasTabela.Add(new[] { "610550", "Registro de Passagem para NF-e RFID" });
            linhasTabela.Add(new[] { "610601", "CT-e Cancelado" });
            linhasTabela.Add(new[] { "610611", "MDF-e Cancelado" });
            linhasTabela.Add(new[] { "990900", "Vistoria Suframa" });

            List<ExpandoObject> tabelaVirtualEvento = new List<ExpandoObject>();

            foreach (var linha in linhasTabela)
            {
                dynamic no = new ExpandoObject();
                // campos.Count() is 2, and each row's values are matched to field names by
                // position, so the first row gives cod_evento = "110110". A row shorter than
                // campos would throw IndexOutOfRangeException, and a repeated field name would
                // make Add throw.
                for (int i = 0; i < campos.Count(); i++)
                {
                    ((IDictionary<string, object>)no).Add(campos[i], linha[i]);
                }
                tabelaVirtualEvento.Add(no);
            }

            // The property is assigned only after all 19 rows are built, so it never exposes a
            // partial table.
            this.TabelaVirtualCodEventosDFe = tabelaVirtualEvento;
        }

    }
}
