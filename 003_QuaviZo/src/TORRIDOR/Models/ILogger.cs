using System.Web;

namespace TORRIDOR.Models
{
    /// <summary>
    /// interface qui permet de loger les evenements 
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// ecrit un simple message
        /// les messages simple sont affichés dans la fentre de dialogue
        /// </summary>
        /// <param name="msg">message a afficher</param>
        void WriteLine(string msg);

        /// <summary>
        /// ecrit une description d'une exception 
        /// </summary>
        /// <param name="errorMsg">message</param>
        void WriteError(string errorMsg);

        /// <summary>
        /// ecrit une description d'une exception 
        /// </summary>
        /// <param name="errorObject">nom de l'objet qui produit l'erreur</param>
        /// <param name="errorAction">action qui produit l'erreur</param>
        /// <param name="errorMsg">message a afficher</param>
        void WriteError(string errorObject, string errorAction, string errorMsg);

        /// <summary>
        /// ecrit une description d'une exception 
        /// </summary>
        /// <param name="errorObject">nom de l'objet qui produit l'erreur</param>
        /// <param name="errorAction">action qui produit l'erreur</param>
        /// <param name="errorMsg">message a afficher</param>
        void WriteWarning(string errorObject, string errorAction, string errorMsg);
    }
}
