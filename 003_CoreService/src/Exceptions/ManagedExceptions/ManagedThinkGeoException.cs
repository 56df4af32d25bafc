/*
 * Handles exceptions of any type by matching known map, file and driver failures on type, message
 * and stack trace. Some cases are silenced, or answered with a map refresh message, and reported
 * handled without a dialog. Others get a fixed error text, and anything else returns false for the
 * next handler.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using Core.Contract;
using Core.Contract.Interfaces.Mvvm;
using GalaSoft.MvvmLight.Messaging;

namespace Core.Service.Exceptions.ManagedExceptions
{
    public class ManagedThinkGeoException : ManagedException<Exception>
    {
        public ManagedThinkGeoException(IDisplayMessageService displayMessageService) : base(displayMessageService)
        {
        }

        protected override bool CheckExceptionAndShowMessage(Exception exception)
        {
            var msg = string.Empty;
            switch (exception)
            {
                // Cases are tested top to bottom. With WMS server-error suppression on, a 403 is
                // silenced here and never reaches the map-key message below; with it off, only the
                // 403 case shows a message.
                case WebException _ when ApplicationLifeTimeService.CurrentSettings.MapTypeSettings.SuppressWMSServerExceptions &&
                (exception.Message.Contains("(407) Proxy Authentication Required.") || exception.Message.Contains("(401) Unauthorized") || exception.Message.Contains("(403) Forbidden") || exception.Message.Contains("(400) Bad Request")):
                    return true;
                case NullReferenceException _ when exception.StackTrace?.Contains("Feature sourceFeature, PointShape sourceControlPoint, PointShape targetControlPoint") ?? false:
                    // Sends a refresh request over the app messenger in place of an error dialog.
                    AppMessager.Messenger.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage("RefreshMapControl"));
                    return true;
                case WebException _ when exception.Message.Contains("(403) Forbidden"):
                    msg = "There is problem with your WMS map key, please check your map key setting and become sure it's still valid.";
                    break;
                case InvalidOperationException _ when exception.Message.Contains("Read and write not equal"):
                    msg = "Corrupted File.";
                    break;
                case SEHException _ when exception.Message.Contains("External component has thrown an exception"):
                    msg = "There is a problem with Access driver on your machine, Run 'Requirement Installer' to fix it.";
                    break;
            }

            // An empty msg means no case set any text, so the exception is left for other
            // handlers.
            if (string.IsNullOrEmpty(msg)) return false;

            ShowError(msg);
            return true;
        }
    }
}
