/*
 * A user's identity and address. Email and names are fixed at construction, while token, id and
 * address parts can be set later.
 */
namespace Ralrevel.Shared.Models.User
{
    public class RalrevelUser
    {
        /// <summary>
        /// Leaves Token and Id null until they are set.
        /// </summary>
        public RalrevelUser(string email, string firstName, string lastName)
        {
            Email = email;
            FirstName = firstName;
            LastName = lastName;
        }

        public RalrevelUser(string token, string id, string email, string firstName, string lastName)
        {
            Token = token;
            Id = id;
            Email = email;
            FirstName = firstName;
            LastName = lastName;
        }

        public string Id { get; set; }

        public string Token { get; set; }

        public string Email { get; }

        public string FirstName { get; }

        public string LastName { get; }

        public string Country { get; set; }

        public string PostalCode { get; set; }

        public string StreetAddress1 { get; set; }

        public string StreetAddress2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        /// <summary>
        /// Returns a user whose every field, State included, is null.
        /// </summary>
        public static RalrevelUser Empty() =>
            new RalrevelUser(null, null, null, null, null)
            {
                Country = null,
                StreetAddress1 = null,
                StreetAddress2 = null,
                City = null,
                PostalCode = null
            };
    }
}
