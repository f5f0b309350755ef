/*
 * Holds the outcome of a login: the authentication flag, the user record, the token and the role
 * names, with a message and a business location.
 */
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.Pharmacy;
using ZaldeTro.Dranerel.Service;
using System.Net.Http.Json;
using System.Text.Json;
using MelveRo.Properties;

namespace MelveRo.NonUI_Classes
{
    public class LoginResponse
    {
        public LoginResponse(bool isAuthenticated, ApplicationUserDTO user, string token, string[] role)
        {
            Token = token;
            User = user;
            Role = role;
            IsAuthenticated = isAuthenticated;
            // Message starts empty rather than null; BusinessLocationID is not set here and stays
            // 0 until it is assigned.
            Message = string.Empty;
        }
        public string Token { get; set; }
        public ApplicationUserDTO User { get; set; }

        public string[] Role { get; set; }
        public bool IsAuthenticated { get; set; }
        public string Message { get; set; }
        public int BusinessLocationID { get; set; }

    }
}
