/*
 * Backs a feedback form that checks the sender's email and comment, then mails the feedback with a
 * log zip attached. The constructor builds the view, binds it to this model, resolves the mailing
 * service and seeds the comment. The create-ticket command validates the input and sends the mail,
 * wrapping the work in Busy and Free. Closing the view clears the feedback, and a fresh view is
 * supplied for the next time the form opens.
 */
using Core.Contract.Mailing;
using Core.Contract.RequirementsChecker;
using Prism.Commands;
using System;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace GARLELIO.RequirementsInstaller
{
    public class FeedbackViewModel : ViewModelBase
    {
        private Feedback _feedback;

        #region Properties

        public IMailingService MailingService { get; private set; }

        public ICommand CreateTicketCommand
        {
            get
            {
                // A new command is built on every read. It is enabled only while not busy, and it
                // re-checks that state whenever IsBusy or Feedback changes.
                var command = new DelegateCommand(OnCreateTicketCommandExecuted, () => !IsBusy)
                    .ObservesProperty(() => IsBusy)
                    .ObservesProperty(() => Feedback);

                return command;
            }
        }

        public Feedback Feedback
        {
            get => _feedback;
            set => SetProperty(ref _feedback, value);
        }

        public string LogZipFilePath { get; set; }

        #endregion

        #region Constructors

        public FeedbackViewModel(string logZipFilePath, string comment)
            : base(new FeedbackView())
        {
            SetViewDataContext(this);
            MailingService = DependencyInjectionService.Resolve<IMailingService>();
            LogZipFilePath = logZipFilePath;
            Feedback = new Feedback
            {
                Comment = comment
            };
        }

        #endregion

        #region Functions

        protected override void OnViewClosed()
        {
            base.OnViewClosed();

            // Replaces the feedback with an empty one, so the comment passed to the constructor
            // does not survive closing the view.
            Feedback = new Feedback();
        }

        protected override async Task OnViewLoaded()
        {
            await base.OnViewLoaded();

            if (View is FeedbackView fbView) fbView.SenderTextBox.Focus();
        }

        protected override void RegisterViewWhenClosed()
        {
            SetView(new FeedbackView());
        }
        #endregion

        #region EventHandlers

        private void OnCreateTicketCommandExecuted()
        {
            Busy();
            try
            {
                // Building a MailAddress serves only as a format check: a null, empty or malformed
                // address throws and is handled by the catch below.
                var mailAddress = new MailAddress(Feedback.SenderEmail);
            }
            catch
            {
                var result_validate = MessageBox.Show("'Sender email' is not a valid email address.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Free();
                return;
            }

            if (string.IsNullOrWhiteSpace(Feedback.Comment))
            {
                DisplayMessageService.ShowMessage("'Comments' cannot be empty.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Free();
                return;
            }

            // The .eml file goes in the zip's folder, so a zip at C:\Logs\run.zip gives
            // C:\Logs\MailFile.eml. Any earlier copy at that path is deleted before sending.
            var emlFilePath = LogZipFilePath.Substring(0, LogZipFilePath.LastIndexOf("\\")) + "\\MailFile.eml";
            FileService.Delete(emlFilePath);

            MailingService.Send(Feedback, emlFilePath, new Attachment(LogZipFilePath));
            Free();
        }

        #endregion
    }
}
