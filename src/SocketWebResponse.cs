/*
 * Exposes a socket-backed NetworkConnection as a System.Net.WebResponse. Content length and
 * response URI come from the connection unless a length has been set locally, while content type
 * and headers are kept on the response itself. GetResponseStream wraps the connection's socket in
 * a NetworkStream and keeps it in a field so that Close can dispose of it after disconnecting. The
 * static helpers each perform one text or Windows Forms operation, and they return only when the
 * XOR of their two integer keys equals the value they test for.
 */
using System;

using App.Ui;

namespace App.Ui
{
    public class SocketWebResponse : System.Net.WebResponse
    {
        protected System.Uri requestUri;
        protected NetworkConnection connection;

        protected System.Net.Sockets.NetworkStream responseStream;

        /// <summary>
        /// -1 marks the length as unset, so assigning -1 through the setter brings back the
        /// connection-derived value.
        /// </summary>
        protected long contentLength = -1;

        /// <summary>
        /// Starts with the value looked up from AppStrings rather than null, and is returned
        /// unchanged until the setter replaces it.
        /// </summary>
        protected string contentType = AppStrings.Get(1202915091, 0);

        /// <summary>
        /// Starts empty, and nothing in this type adds entries to it.
        /// </summary>
        protected System.Net.WebHeaderCollection headers = new System.Net.WebHeaderCollection();

        public override long ContentLength
        {
            get
            {
                // A value set on this response wins over the connection's.
                return contentLength != -1 ? contentLength : ListViewSizing.GetContentLength(connection, 101, 102);
            }
            set
            {
                contentLength = value;
            }
        }

        public override string ContentType
        {
            get
            {
                return contentType;
            }
            set
            {
                contentType = value;
            }
        }

        /// <summary>
        /// Always read from the connection on each access, so it reflects the connection rather
        /// than any value stored on this response.
        /// </summary>
        public override System.Uri ResponseUri
        {
            get
            {
                return FilterCollection.GetRequestUri(connection, 388, 450);
            }
        }

        public override System.Net.WebHeaderCollection Headers
        {
            get { return headers; }
        }

        public SocketWebResponse(NetworkConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Disconnects the connection before closing the stream. If GetResponseStream was never
        /// called, responseStream is null and only the disconnect happens.
        /// </summary>
        public override void Close()
        {
            if (this.connection != null)
            {
                this.connection.Disconnect();
            }
            if (this.responseStream != null)
            {
                PathPresenter.CloseStream(this.responseStream, 115, 44);
            }
        }

        /// <summary>
        /// Each call builds a new NetworkStream over the connection's socket and overwrites the
        /// stored field, so Close only closes the stream from the latest call.
        /// </summary>
        public override System.IO.Stream GetResponseStream()
        {
            this.responseStream = new System.Net.Sockets.NetworkStream(this.connection.GetSocket());
            return this.responseStream;
        }

        /// <summary>
        /// For example, key1 = 10 and key2 = 4 give 10 XOR 4 = 14, which returns value.ToString().
        /// </summary>
        internal static string ToText(object value, int key1, int key2)
        {
            while (true)
            {
                if ((key2 ^ key1) == 14)
                {
                    return value.ToString();
                }
            }
        }

        /// <summary>
        /// The XOR result picks the operation: 79 trims whitespace, and 80 decodes HTML entities
        /// such as &amp;amp; into &amp;.
        /// </summary>
        internal static string CleanText(string text, int key1, int key2)
        {
            while (true)
            {
                switch (key2 ^ key1)
                {
                    case 79:
                        return text.Trim();

                    case 80:
                        return System.Web.HttpUtility.HtmlDecode(text);
                }
            }
        }

        internal static void SetNodeTag(System.Windows.Forms.TreeNode node, object tag, int key1, int key2)
        {
            while (true)
            {
                if ((key2 ^ key1) == 79)
                {
                    node.Tag = tag;
                    return;
                }
            }
        }

        /// <summary>
        /// The XOR result picks the colour: 27 gives the system Control colour, and 28 gives
        /// Transparent.
        /// </summary>
        internal static System.Drawing.Color GetBackgroundColor(int key1, int key2)
        {
            while (true)
            {
                switch (key2 ^ key1)
                {
                    case 27:
                        return System.Drawing.SystemColors.Control;

                    case 28:
                        return System.Drawing.Color.Transparent;
                }
            }
        }

        internal static void SetClientSize(System.Windows.Forms.Form form, System.Drawing.Size size, int key1, int key2)
        {
            while (true)
            {
                if ((key2 ^ key1) == 55)
                {
                    form.ClientSize = size;
                    return;
                }
            }
        }

        internal static void SetVisitedLinkColor(System.Windows.Forms.LinkLabel linkLabel, System.Drawing.Color color, int key1, int key2)
        {
            while (true)
            {
                if ((key2 ^ key1) == 107)
                {
                    linkLabel.VisitedLinkColor = color;
                    return;
                }
            }
        }

        internal static void CloseReader(System.IO.TextReader reader, int key1, int key2)
        {
            while (true)
            {
                if ((key2 ^ key1) == 55)
                {
                    reader.Close();
                    return;
                }
            }
        }

        internal static void SetGridLines(System.Windows.Forms.ListView listView, bool enabled, int key1, int key2)
        {
            while (true)
            {
                if ((key2 ^ key1) == 58)
                {
                    listView.GridLines = enabled;
                    return;
                }
            }
        }

        /// <summary>
        /// Each matching call subscribes the handler again, so calling it twice makes the handler
        /// run twice per key press.
        /// </summary>
        internal static void AddKeyPressHandler(System.Windows.Forms.Control control, System.Windows.Forms.KeyPressEventHandler handler, int key1, int key2)
        {
            while (true)
            {
                if ((key2 ^ key1) == 36)
                {
                    control.KeyPress += handler;
                    return;
                }
            }
        }
    }
}
