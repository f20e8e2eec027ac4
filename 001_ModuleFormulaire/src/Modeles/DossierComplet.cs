using System;
using System.Collections.Generic;

namespace Module.Formulaire.Modeles
{
    public partial class DossierComplet
    {
        /// <summary>
        /// Liste d'exemple
        /// </summary>
        static List<DossierComplet> dossiersExemple;

        /// <summary>
        /// Fichier de la regle pour OCR
        /// </summary>
        static readonly string fichier1= "JVBERi0xLjMKJf////8KOSAwIG9iago8PC9Qcm9kdWNlclsoaVRleHRSWUcgNS40LjMgXDA1MlwwNTVcMDQyMjAwMMKpMlQzVDdUNi1tEiwgaHorIDA2LzAwMDNcMDQyKV0vQ3JlYXRpb25EYXRlKEQ6MjAxMzA4MjAxOTU0NTkrMDInMDAnKT4+CmVuZG9iagoxMiAwIG9iago8PC9GaWx0ZXIvRmxhdGVEZWNvZGUvTGVuZ3RoIDM2NzUvTD.......";
        /// <summary>
        /// fichier 2 base64
        /// </summary>
        static readonly string fichier2 = "MDI5cDFfVl8wXzBfQlBUXzFuODI5Y18zNzAwMDA0ODcucGMubmMwMDJfaGp0X253aWCpAQA=";
        /// <summary>
        /// Fichier ou document principal
        /// </summary>
        public Fichier DocumentPrincipal { get; set; }
        /// <summary>
        /// annexes
        /// </summary>
        public List<Fichier> Annexes { get; set; } = new List<Fichier>();
        /// <summary>
        /// Liste des dossiers exemple
        /// </summary>
        public static List<DossierComplet> DossiersExemple
        {
            get
            {
                // The list is built on the first read and then returned as is until the setter
                // replaces it; assigning null makes the next read build a fresh one.
                if (dossiersExemple is null)
                {
                    dossiersExemple = new List<DossierComplet>();
                    // Identifiants run from 1 to 50, and DateCreation is i days before the moment
                    // of the first read, so dossier 1 is dated yesterday.
                    for (int i = 1; i <= 50; i++)
                    {
                        // The document takes the same Identifiant as its dossier, and each dossier
                        // decodes its own byte array.
                        dossiersExemple.Add(new DossierComplet
                        {
                            Identifiant = i,
                           Etat = Partage.Helpers.RandomUtils.GenererInt(1,5),
                            Libelle = $"Libelle {i}",
                            DateCreation = DateTime.Now.AddDays(-i).ToString("dd/MM/yyyy HH:mm:ss"),
                            DocumentPrincipal = new Fichier
                            {
                                Identifiant = i,
                                
                                Nom = "Document principal.pdf",
                                Contenu = Convert.FromBase64String(FichierBase64(i))
                            }
                        });
                    }
                }

                return dossiersExemple;
            }

            set
            {
                dossiersExemple = value;
            }
        }
        /// <summary>
        /// Choisit le fichier base64 selon la parité de l'indice
        /// </summary>
        /// <param name="i">i</param>
        /// <returns>string du base64</returns>
        private static string FichierBase64(int i)
        {
            // Even indices get fichier2 and odd ones fichier1, so i = 1 gives fichier1 and i = 2
            // gives fichier2; the 50 samples alternate between the two contents.
            if ((i % 2) == 0)
            {
                return fichier2;
            }

            return fichier1;
        }

        public int Identifiant { get; set; }
        /// <summary>
        /// Libelle
        /// </summary>
        public string? Libelle { get; set; }
        /// <summary>
        /// État du dossier 2 En cours, 1 en instance, 3 Finalisé
        /// </summary>
        public int Etat { get; set; }
        /// <summary>
        /// Date de creation du dossier
        /// </summary>
        public string? DateCreation { get; set; }

    }
}
