/*
 * Holds a reference to the main form and two static wrappers: one returns the calling thread, and
 * one assigns an IV to a symmetric algorithm. Each wrapper goes ahead only once its two integer
 * arguments XOR to a fixed value.
 */
namespace App.Ui
{
    using System;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Represents various application event handling functions.
    /// </summary>
    public class DownloadFormHandlers : IEventListener
    {
        private MainForm mainForm;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadFormHandlers"/> class.
        /// </summary>
        public DownloadFormHandlers(MainForm form)
        {
            this.mainForm = form;
        }

        public void OnEvent(object sender, EventArgs e)
        {
        }

        public void HandleDragDrop(object sender, DragEventArgs e)
        {
        }

        internal static Thread GetCurrentThread(int first, int second)
        {
            // Returns only when second XOR first is 119; for example, 100 and 19 give 1100100 ^
            // 0010011 = 1110111. Any other pair keeps this empty loop spinning forever, because
            // neither argument changes.
            while ((second ^ first) != 119)
            {
            }

            return Thread.CurrentThread;
        }

        internal static void SetInitializationVector(SymmetricAlgorithm algorithm, byte[] iv, int first, int second)
        {
            // Same gate with 17, for example 16 and 1; the IV is assigned only after it passes.
            while ((second ^ first) != 17)
            {
            }

            algorithm.IV = iv;
        }
    }
}
