/*
 * Implements IEtape as a step avatar, carrying a tooltip, a URL parameter and the current user's
 * rights on that step. Each property is given a camelCase serialized name through [DataMember].
 */
using System.Runtime.Serialization;
using Partage.Composants.Modeles;

namespace Module.Parapheur.Modeles
{
    public class Avatar : IEtape
    {
        public Avatar(string tooltip, string paramUrl)
        {
            Tooltip = tooltip;
            ParamUrl = paramUrl;
        }

        /// <summary>
        /// Parameterless constructor lets serializers and object initializers create an instance.
        /// </summary>
        public Avatar()
        {
        }

        [DataMember(Name = "destinataire")]
        public int Destinataire { get; set; }

        [DataMember(Name = "identifiantEtape")]
        public long IdentifiantEtape { get; set; }

        [DataMember(Name = "identifiantResponsable")]
        public int IdentifiantResponsable { get; set; }

        [DataMember(Name = "paramUrl")]
        public string ParamUrl { get; set; }
        
        [DataMember(Name = "tooltip")]
        public string Tooltip { get; set; }

        [DataMember(Name = "typeEtape")]
        public int TypeEtape { get; set; }

        /// <summary>
        /// Three flags record how the user relates to the step: direct right, right by delegation,
        /// or acting as assistant.
        /// </summary>
        [DataMember(Name = "utilisateurPossedeDroit")]
        public bool UtilisateurPossedeDroit { get; set; }
        
        [DataMember(Name = "utilisateurPossedeDroitParDelegation")]
        public bool UtilisateurPossedeDroitParDelegation { get; set; }
        
        [DataMember(Name = "utilisateurEstAssistant")]
        public bool UtilisateurEstAssistant { get; set; }
        
        [DataMember(Name = "estDelegueSurVisaIntermediaire")]
        public bool EstDelegueSurVisaIntermediaire { get; set; }
        
        /// <summary>
        /// Starts as an empty list, so it is not null unless a caller assigns null.
        /// </summary>
        [DataMember(Name = "idsUtilisateurFonction")]
        public List<int> IdsUtilisateurFonction { get; set; } = new List<int>();
    }
}
