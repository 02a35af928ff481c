using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvvaZo.Utils
{
    /// <summary>
    /// One entry of the aErrors list, which may be an error or a warning.
    /// </summary>
    public class HttpResponseErrorsEx
    {
        /// <summary>
        /// código do erro
        /// </summary>
        public int Numero { get; set; }

        /// <summary>
        /// Número da linha (se erro da aplicação) ou código de erro do PHP
        /// </summary>
        public int Linha { get; set; }

        /// <summary>
        /// Texto do erro ou aviso
        /// </summary>
        public string Texto { get; set; }

        /// <summary>
        /// Sempre em branco, 
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// Se maior que zero, indica se é um erro esperado pelo usuário
        /// </summary>
        public bool UserError { get; set; }

        /// <summary>
        /// Certificado do erro (uso interno)
        /// </summary>
        public string Caption { get; set; }
    }

    /// <summary>
    /// Envelope around every web service reply. The actual payload sits as a string in Json and is
    /// deserialized separately by HttpConnectEx.
    /// </summary>
    public class HttpResponseEx
    {
        
        /// <summary>
        /// Conteúdo json em uma string normal 
        /// </summary>
        public string Json { get; set; }

        /// <summary>
        /// Se o resultado for maior que zero, indica que o usuário está logado
        /// </summary>
        public int Logado { get; set; }

        /// <summary>
        /// Se o usuário está logado mas não tem permissão, essa propriedade traz o código da função que foi negada  
        /// </summary>
        public string Semlet { get; set; }

        /// <summary>
        /// Se o resultado for 1, o resulto é um JSON
        /// se o resultado for  -1, o retorno foi HTML
        /// </summary>
        public int IsJson { get; set; }

        /// <summary>
        /// Novo campo versão 4.2 - Se o usuário está tento acesso e está com a senha fora do padrão, o valor é diferente de zero
        /// </summary>
        public int TrocarSenha { get; set; }

        /// <summary>
        /// Versão 4.8 em diante
        /// </summary>
        public int Log { get; set; }

        /// <summary>
        /// Sexo da pessoa (N) neutro (M) masculino (F) feminino 
        /// </summary>
        public string Sexo { get; set; }

        /// <summary>
        /// Maps the server's aErrors key.
        /// </summary>
        [JsonProperty("aErrors")]
        public IList<HttpResponseErrorsEx> Errors { get; set; }

        /// <summary>
        /// Any entry counts, so a reply carrying only a warning is still treated as an error.
        /// </summary>
        public bool IsError()
        {
            if (Errors.Count > 0)
                return true;

            return false;
        }
    }
}
