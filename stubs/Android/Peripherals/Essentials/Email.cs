// Stand-in for Xamarin.Essentials' Email: a composed message is written to <device>/outbox/<n>/ with its attachments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public partial class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new List<string>();

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public partial class EmailAttachment
    {
        public EmailAttachment(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);
    }

    public static partial class ExperimentalFeatures
    {
        public const string EmailAttachments = "EmailAttachments";
        public const string ShareFileRequest = "ShareFileRequest";

        /// <summary>The stand-in has no experimental gates: everything is on.</summary>
        public static void Enable(params string[] featureNames)
        {
        }
    }

    public static partial class Email
    {
        static readonly object gate = new object();

        /// <summary>Sends at once: message.txt (To, Subject, Attachments, a blank line, the body) and a copy of each attachment.</summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            string to = message.To == null || message.To.Count == 0 ? "(no recipient)" : string.Join(", ", message.To);
            try
            {
                foreach (EmailAttachment attachment in message.Attachments ?? new List<EmailAttachment>())
                    if (!File.Exists(attachment.FullPath))
                        throw new FileNotFoundException("Attachment not found: " + attachment.FullPath, attachment.FullPath);
                lock (gate)
                {
                    string outbox = Path.Combine(StandIn.Phone.Current.DeviceFolder, "outbox");
                    Directory.CreateDirectory(outbox);
                    // Each message gets the number after the highest numeric folder name, with
                    // non-numeric names counting as 0: folders 1, 3 and tmp give 4, and an empty
                    // outbox gives 1.
                    int n = Directory.GetDirectories(outbox).Select(d => int.TryParse(Path.GetFileName(d), out int i) ? i : 0).DefaultIfEmpty(0).Max() + 1;
                    string folder = Path.Combine(outbox, n.ToString());
                    Directory.CreateDirectory(folder);
                    var text = new StringBuilder();
                    text.Append("To: ").Append(string.Join(", ", message.To ?? new List<string>())).Append('\n');
                    text.Append("Subject: ").Append(message.Subject).Append('\n');
                    text.Append("Attachments: ").Append(string.Join(", ", (message.Attachments ?? new List<EmailAttachment>()).Select(a => a.FileName))).Append('\n');
                    text.Append('\n').Append(message.Body).Append('\n');
                    File.WriteAllText(Path.Combine(folder, "message.txt"), text.ToString());
                    foreach (EmailAttachment attachment in message.Attachments ?? new List<EmailAttachment>())
                        File.Copy(attachment.FullPath, Path.Combine(folder, attachment.FileName), true);
                }
                StandIn.Phone.Current.Log(string.Format("[email] {0} -> {1}", message.Subject, to));
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                StandIn.Phone.Current?.Log(string.Format("[email] {0} -> {1} failed: {2}", message.Subject, to, e.Message));
                // A missing attachment or a write error comes back as a faulted task instead of a
                // thrown exception, after it has been logged.
                return Task.FromException(e);
            }
        }
    }
}
