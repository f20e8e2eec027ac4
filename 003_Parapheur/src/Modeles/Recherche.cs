/*
 * Holds the dossier search criteria and supports copying and comparing them. Clone makes a deep
 * copy through a Newtonsoft JSON round trip, so only serialized members carry over, and IdProfil
 * and RefreshProfils come back with their default values. The two activation flags have Order -2,
 * which writes them before the date objects; on reading, their setters therefore run first and the
 * restored dates then replace the dates those setters wrote. Equals compares the criteria field by
 * field, but not every member.
 */
using Newtonsoft.Json;

using Partage.Composants.Modeles;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;

namespace Module.Parapheur.Modeles
{
    public class Recherche : IRecherche
    {
        public RechercheConfigurationDate DateLimite { get; set; } = new RechercheConfigurationDate();
        public RechercheConfigurationDate DateReference { get; set; } = new RechercheConfigurationDate();

        /// <summary>
        /// This value is read from the module on every access and has no setter for deserialization
        /// to fill.
        /// </summary>
        public int IdPlugin
            => global::Module.Parapheur.Parapheur.ObtenirIdentifiant();

        public List<int> ModelesCircuit { get; set; } = [];
        public List<MotClef> MotsClefs { get; set; } = [];
        public List<int> Natures { get; set; } = [];
        public List<int> Redacteurs { get; set; } = [];
        public List<int> Referents { get; set; } = [];
        public List<int> Services { get; set; } = [];
        public List<int> Signataires { get; set; } = [];
        public List<TypeSignature> TypeSignatures { get; set; } = [];
        public List<int> Viseurs { get; set; } = [];
        public List<int> Etats { get; set; } = [];
        private bool activerDateLimite;

        [JsonProperty(Order = -2)]
        public bool ActiverDateLimite
        {
            get { return this.activerDateLimite; }
            set
            {
                this.activerDateLimite = value;
                // Enabling the flag sets a custom seven-day window starting today, replacing any
                // earlier dates; disabling it leaves the dates untouched.
                if (this.activerDateLimite)
                {
                    this.DateLimite.Code = CodeDate.Personnalisee;
                    this.DateLimite.DateDebut = DateTime.Today;
                    this.DateLimite.DateFin = DateTime.Today.AddDays(7);
                }
            }
        }

        private bool activerFiltreDate = false;

        [JsonProperty(Order = -2)]
        public bool ActiverFiltreDate
        {
            get { return this.activerFiltreDate; }
            set
            {
                this.activerFiltreDate = value;
                // Enabling the flag resets the reference date; disabling it leaves the date as it
                // was.
                if (this.activerFiltreDate)
                {
                    this.DateReference.Reset();
                }
            }
        }

        public CodeDelegation Delegations { get; set; }
        public bool DossiersExportes { get; set; }
        public bool DossiersUrgents { get; set; }

        public string NomDocAnnexe { get; set; }
        public string NomDocPrincipal { get; set; }
        public string NomDossier { get; set; }

        public bool EnTantQueResponsable { get; set; }

        public bool EnAttenteVisaIntermediaire { get; set; }

        /// <summary>
        /// Excluded from JSON, so Clone resets it to default, and Equals does not compare it.
        /// </summary>
        [JsonIgnore]
        public int IdProfil { get; set; }
        [JsonIgnore]
        public bool RefreshProfils { get; set; }
        
        public Recherche Clone()
        {
            return JsonConvert.DeserializeObject<Recherche>(JsonConvert.SerializeObject(this));
        }

        public override bool Equals(object obj)
        {
            if (obj is not Recherche autre)
                return false;

            if (autre.ActiverDateLimite != ActiverDateLimite)
                return false;

            if (autre.ActiverFiltreDate != ActiverFiltreDate)
                return false;

            if (!autre.DateLimite.Equals(DateLimite))
                return false;

            if (!autre.DateReference.Equals(DateReference))
                return false;
            
            if (autre.Delegations != Delegations)
                return false;

            if (autre.DossiersExportes != DossiersExportes)
                return false;

            if (autre.DossiersUrgents != DossiersUrgents)
                return false;
            
            if (!autre.ModelesCircuit.ContentEquals(ModelesCircuit))
                return false;

            // Keywords are checked only for identifiers present in both objects: a missing or
            // extra keyword makes no difference, and only a differing Valeur for a shared
            // identifier does.
            foreach (var motClefProfil in autre.MotsClefs)
            {
                var motclef = MotsClefs.FirstOrDefault(m => m.Identifiant == motClefProfil.Identifiant);
                if (motclef != null)
                    if (motclef.Contenu.Valeur != motClefProfil.Contenu.Valeur)
                        return false;
            }

            if (!autre.Natures.ContentEquals(Natures))
                return false;

            if (autre.NomDocAnnexe != NomDocAnnexe)
                return false;
            
            if (autre.NomDocPrincipal != NomDocPrincipal)
                return false;
            
            if (autre.NomDossier != NomDossier)
                return false;

            if (!autre.Redacteurs.ContentEquals(Redacteurs))
                return false;
            
            if (!autre.Referents.ContentEquals(Referents))
                return false;
            
            if (!autre.Services.ContentEquals(Services))
                return false;
            
            if (!autre.Signataires.ContentEquals(Signataires))
                return false;
            
            if (!autre.TypeSignatures.ContentEquals(TypeSignatures))
                return false;
            
            if (!autre.Viseurs.ContentEquals(Viseurs))
                return false;
            
            // EnAttenteVisaIntermediaire, IdProfil, RefreshProfils and IdPlugin are not part of
            // the comparison.
            if (autre.EnTantQueResponsable != EnTantQueResponsable)
                return false;

            if (!autre.Etats.ContentEquals(Etats))
                return false;

            return true;
        }

        IRecherche IRecherche.Clone()
        {
            // The interface version makes the same JSON copy as the public Clone.
            return JsonConvert.DeserializeObject<Recherche>(JsonConvert.SerializeObject(this));
        }
    }
}
