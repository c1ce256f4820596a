/*
 * DTO for a state, identified only by name.
 */
namespace Ralrevel.Shared.Core.DTO
{
    public class State
    {
        public string Name { get; set; }
    }
}
