using System;

namespace PriviLor.ClientModels
{
    /// <summary>
    /// The bearer token the token endpoint hands out; CreatedOn is set on the device when it
    /// arrives.
    /// </summary>
    public class AuthToken
    {
        public string access_token { get; set; }

        public int expires_in { get; set; }

        public DateTime CreatedOn { get; set; }
    }
}
