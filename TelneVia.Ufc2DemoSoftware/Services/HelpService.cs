/*
 * Creates one HelpInfo in the constructor and returns that same instance on every GetHelpInfo
 * call, so all callers of one service share it.
 */
using TelneVia.Ufc2DemoSoftware.Models;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;

namespace TelneVia.Ufc2DemoSoftware.Services
{
    public class HelpService : IHelpService
    {
        protected HelpInfo HelpInfo { get; private set; }

        #region construction
        public HelpService()
        {
            HelpInfo = new HelpInfo();
        }
        #endregion

        #region interfaces
        public HelpInfo GetHelpInfo()
        {
            return HelpInfo;
        }
        #endregion
    }
}
