/*
 * Login form model whose annotations require an Email in valid address form and a Password, with
 * RememberMe as an optional flag.
 */
using Microsoft.Graph;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;
using System.Security.Claims;
using System.ComponentModel.DataAnnotations;
using TORRIDOR.Models;
using Google.Apis.Json;
using System.Web;

namespace TORRIDOR.Models
{
    public class LoginViewModel
    {
        [Required]
        [Display(Name = "Email")]
        [EmailAddress]
        public string Email { get; set; }

        /// <summary>
        /// DataType.Password only marks the field to be shown masked; it adds no validation rule.
        /// </summary>
        [Required]
        [DataType(DataType.Password)]
        [Display(Name = "Password")]
       
        public string Password { get; set; }

        [Display(Name = "Remember me?")]
        public bool RememberMe { get; set; }
    }

}
