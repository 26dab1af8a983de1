// The caller's part: reads a batch of leads in the platform's JSON and forwards it with Salvar.
using System.IO;
using System.Text.Json;
using Services.DTO;
using Services.Servico;

var batch = JsonSerializer.Deserialize<RDLead>(File.ReadAllText(args[0]));
new MitisLeadServico().Salvar(batch);
