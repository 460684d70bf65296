// Stand-in for Ultimate Mobile's native share sheet (SA.CrossPlatform.Social): records each dialog the game
// builds and answers with a result tests can set; nothing is sent.
using System;
using System.Collections.Generic;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.CrossPlatform.Social
{
    public static class UM_SocialService
    {
        static UM_NativeSharingClient sharingClient;

        public static UM_iNativeSharingClient SharingClient
        {
            get
            {
                if (sharingClient == null) sharingClient = new UM_NativeSharingClient();
                return sharingClient;
            }
        }

        /// <summary>Test entry: forget the client (and its records and settings).</summary>
        public static void Reset() { sharingClient = null; }
    }

    public interface UM_iNativeSharingClient
    {
        void ShowSendMailDialog(UM_EmailDialogBuilder builder, Action<SA_Result> callback);
        void SystemSharingDialog(UM_ShareDialogBuilder builder, Action<SA_Result> callback);
    }

    public class UM_NativeSharingClient : UM_iNativeSharingClient
    {
        /// <summary>Setting: what every dialog answers (default success).</summary>
        public SA_Result Result = new SA_Result();
        /// <summary>Records: the dialogs shown, in order (UM_EmailDialogBuilder or UM_ShareDialogBuilder).</summary>
        public List<UM_ShareDialogBuilder> Dialogs = new List<UM_ShareDialogBuilder>();

        public void ShowSendMailDialog(UM_EmailDialogBuilder builder, Action<SA_Result> callback)
        {
            Dialogs.Add(builder);
            if (callback != null) callback(Result);
        }

        public void SystemSharingDialog(UM_ShareDialogBuilder builder, Action<SA_Result> callback)
        {
            Dialogs.Add(builder);
            if (callback != null) callback(Result);
        }
    }

    public class UM_ShareDialogBuilder
    {
        public string Text { get; private set; }
        public string Url { get; private set; }
        public List<Texture2D> Images { get; private set; }

        public UM_ShareDialogBuilder() { Images = new List<Texture2D>(); }

        public void SetText(string text) { Text = text; }
        public void SetUrl(string url) { Url = url; }
        public void AddImage(Texture2D image) { Images.Add(image); }
    }

    public class UM_EmailDialogBuilder : UM_ShareDialogBuilder
    {
        public string Subject { get; private set; }
        public List<string> Recipients { get; private set; }

        public UM_EmailDialogBuilder() { Recipients = new List<string>(); }

        public void SetSubject(string subject) { Subject = subject; }
        public void AddRecipient(string recipient) { Recipients.Add(recipient); }
    }
}
