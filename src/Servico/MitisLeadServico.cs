/*
 * Forwards each lead of a batch to an HTTP leads API as a MitisLead, choosing its Chave from a
 * fixed table keyed by the conversion identifier. The constructor fills the table, then Salvar
 * walks the batch in order and posts one JSON request per lead through a single shared RestClient.
 */
using RestSharp;
using Services.DTO;
using System;
using System.Collections.Generic;

namespace Services.Servico
{
    public class MitisLeadServico
    {
        IDictionary<string, string> ChavesRd = new Dictionary<string, string>();
        /// <summary>
        /// The base address comes from the MITIS_API_URL environment variable, read once when the
        /// service is created, with a built-in fallback.
        /// </summary>
        RestClient _api = new RestClient(Environment.GetEnvironmentVariable("MITIS_API_URL") ?? "http://leads.example:8089");

        public MitisLeadServico()
        {
            // Keys must equal the normalized identifier exactly, including the en dash, and
            // several identifiers share one value.
            ChavesRd.Add("adw–riodejaneiro","31384030303230");
            ChavesRd.Add("adw–sãopaulo","31374030303230");
            ChavesRd.Add("adw–brasil","31364030303230");
            ChavesRd.Add("facebook–brasil","31344030303230");
            ChavesRd.Add("facebook–riodejaneiro","31334030303230");
            ChavesRd.Add("facebook–sãopaulo","31334030303230");
            ChavesRd.Add("bafu-entreemcontato","31354030303230");
            ChavesRd.Add("bafu-conteudo", "31354030303230");
            ChavesRd.Add("agradecimento-mr01-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr02-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr03-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr04-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr05-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr06-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr07-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr08-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr09-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr10-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr11-bafu", "31354030303230");
            ChavesRd.Add("agradecimento-mr12-bafu", "31354030303230");
        }

        public void Salvar(RDLead lead)
        {
            try
            {
                foreach(var item in lead.leads)
                {
                    // Spaces are removed and the text lower-cased first, so "ADW – Rio de Janeiro"
                    // becomes "adw–riodejaneiro"; an unknown key throws, and leads earlier in the
                    // batch have already been sent.
                    var chave = ChavesRd[item.last_conversion.content.identificador.Replace(" ", string.Empty).ToLower()];
                    
                    // The mobile phone is used unless it is null, and the company falls back to
                    // the lead's name.
                    MitisLead mitis = new MitisLead()
                    {
                        Chave = chave,
                        Celular = item.mobile_phone != null ? item.mobile_phone : item.personal_phone,
                        Contato = item.name,
                        Email = item.email,
                        Nome = item.name,
                        RazaoContato = item.company ?? item.name
                    };

                    var request = new RestRequest("api/Leads", Method.POST, DataFormat.Json);
                    request.AddBody(mitis);
                    _api.Execute(request);
                }                
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
