/*
 * A labelled item with an identifier and a user string. The constructor sets -1 and empty strings,
 * so a fresh instance holds no null strings.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

namespace Module.Parapheur.Modeles
{
  [Serializable]
  public class Element
  {

    [DataMember(Name = "chaineUtilisateurs")]
    public string ChaineUtilisateurs { get; set; }

    [DataMember(Name = "identifiant")]
    public int Identifiant { get; set; }

    [DataMember(Name = "libelle")]
    public string Libelle { get; set; }
	  

    public Element()
    {
      Identifiant = -1;
      Libelle = string.Empty;
      ChaineUtilisateurs = string.Empty;
    }

  }

}
