namespace Services.DTO
{
    /// <summary>
    /// A lead as posted to the sales system's lead-intake API.
    /// </summary>
    public class MitisLead
    {
        public string Chave { get; set; }
        public string Celular { get; set; }
        public string Contato { get; set; }
        public string Email { get; set; }
        public string Nome { get; set; }
        public string RazaoContato { get; set; }
    }
}
