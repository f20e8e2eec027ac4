/*
 * Generic API response envelope whose data-contract names map the JSON fields error, message,
 * errorCode and payload. The two-argument constructor stores the inverse of succes in Error, and
 * IsSucces reads it back without being serialized.
 */
using System.Runtime.Serialization;

namespace Module.Core.Modeles;

/// <summary>
/// Enveloppe des réponses de l'API : erreur, message et contenu.
/// </summary>
[DataContract]
public class RetourApi<T>
{
    public RetourApi()
    {
    }

    public RetourApi(bool succes, string message)
    {
        Error = !succes;
        Message = message;
    }

    [DataMember(Name = "error")]
    public bool Error { get; set; }

    [DataMember(Name = "message")]
    public string Message { get; set; }

    [DataMember(Name = "errorCode")]
    public Resultats ErrorCode { get; set; }

    [DataMember(Name = "payload")]
    public T Payload { get; set; }

    [IgnoreDataMember]
    public bool IsSucces => !Error;
}
