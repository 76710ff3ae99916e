/*
 * Application services for modules: the logged-in user's details, a message mediator, and checks
 * of authority tags and module access.
 */
using Cal2.Core.Interfaces;

namespace Cal2.Wpf.ModuleBase
{
    public interface IApp
    {
        string LoginUser { get; }
        string NewUserID { get; }
        string UserLatestLoginTime { get; }
        IMessageMediator Messager { get; }

        bool HasAuthority(string authTag);
        bool CanAccessModule(string moduleID);
    }
}
