/*
 * A classification plan entry pairing an identifier with its display label, serialized as
 * classementId and label.
 */
using System.Runtime.Serialization;

namespace Module.Sae.Composants.Administration.Modeles;

[Serializable]
public class PlanClassementItemDto
{
    [DataMember(Name = "classementId")]
    public string ClassementId { get; set; }
    
    [DataMember(Name = "label")]
    public string Label { get; set; }
}
