/*
 * Editing mode: password reset, account edit, or none.
 */
namespace Ralrevel.Shared.Core.DTO
{
    public enum EditModeEnum
    {
        ResetPassword,
        AccountEdit,
        None
    }
}
