/*
 * DTO for a country, identified only by name.
 */
namespace Ralrevel.Shared.Core.DTO
{
    public class Country
    {
        public string Name { get; set; }
    }
}
