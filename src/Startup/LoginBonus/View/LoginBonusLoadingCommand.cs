/*
 * A loading indicator command that counts finished asynchronous steps. Thumbnail loading always
 * runs, and the bonus fetch runs only when data is not yet loaded. required is therefore 1 or 2,
 * and isDone turns true once every callback has incremented count.
 */
namespace Startup.LoginBonus.View
{
    public class LoginBonusLoadingCommand : ILoadingIndicatorCommand
    {
        private int count;
        private int required;
        private bool dataLoaded;

        public LoginBonusLoadingCommand(bool dataLoaded)
        {
            this.count = 0;
            this.dataLoaded = dataLoaded;
            if (dataLoaded)
            {
                this.required = 1;
            }
            else
            {
                this.required = 2;
            }
        }

        public bool isDone { get { return count == required; } }

        public void Process()
        {
            if (!dataLoaded)
            {
                Model.Instance.D.LoginBonusService.FetchBonus(() => this.count++);
            }
            LoadThumbnailHelper.Load(() => this.count++);
        }
    }
}
