/*
 * Plain data carriers for batched field edits and their outcome. valiseAModifID groups
 * valiseAModifIDLigne lines under one numIDRens, and each line names a field, its type, a command,
 * a position and a string, number or date value. valiseAModifRes returns per-line placeDansLID and
 * compteur pairs plus an error text that starts empty.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class valiseAModifResLigne
    {
        public int placeDansLID;
        public int compteur;
      
    }
    [System.Reflection.Obfuscation(Exclude = true)]
    public class valiseAModifRes
    {
                
        public List<valiseAModifResLigne> ligne = new List< valiseAModifResLigne> ();
        public string error = "";
    }
    [System.Reflection.Obfuscation(Exclude = true)]
    public class valiseAModifIDLigne
    {
        public int numIDRensItem;
        public int numID;
        public int numeroChamp;
        public int typeChamp;
        public int commande;
        public int placeDansLID;
        public string str="";
        public int num;
        public DateTime date;


    }
    [System.Reflection.Obfuscation(Exclude = true)]
    public class valiseAModifID
    {
        public int numIDRens;
        public List<valiseAModifIDLigne> val = new List<valiseAModifIDLigne>();
    }
}
