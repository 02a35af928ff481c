/*
 * Defines the envelope serialized for every web-service call. versao defaults to 1, and funcao and
 * parametros come from the caller. session and empresa are read from AuthServices and Config at
 * serialization time, so a renewed login applies to every later request.
 */
using EvvaZo.Models;
using EvvaZo.Services;
using Newtonsoft.Json;

namespace EvvaZo.Utils
{
    public class HttpRequestEx
    {
        [JsonProperty("versao")]
        public int Versao { get; set; } = 1;

        public HttpRequestEx()
        {
        }

        public HttpRequestEx(object parametros)
        {
            Parametros = parametros;
        }

        public HttpRequestEx(object parametros, string funcao)
        {
            Funcao = funcao;
            Parametros = parametros;
        }

        [JsonProperty("session")]
        public string Token => AuthServices.UserAuth?.Token;

        [JsonProperty("funcao")]
        public string Funcao { get; set; }

        [JsonProperty("parametros")]
        public object Parametros { get; set; }

        [JsonProperty("empresa")]
        public int Empresa => Config.Empresa;
    }


     
}
