/*
 * Gives per-document connections stream access to art document files under ArtDocumentsRootPath
 * through FileArtDocumentWriter. Outside an active ambient transaction, each call uses a fresh
 * writer that opens the file, does its work and closes it. Inside one, the first call enlists this
 * connection as a volatile resource and keeps one writer per identifier in enlisted_writers, so
 * files stay open and saves are held back. Commit flushes the held saves, while Rollback and
 * InDoubt discard them. Every outcome clears the map and the enlistment flag, so the next
 * transaction enlists again.
 */
using System;
using System.Collections.Generic;
using System.Transactions;
using System.IO;

namespace ImageGear.Web.DataProviders
{
    public class FileArtDataConnection : ArtDataConnection, IEnlistmentNotification
    {
        /// <summary>
        /// True from the first enlistment until clearEnlisted runs at the end of the transaction.
        /// </summary>
        private bool enlisted_in_transaction = false;
        /// <summary>
        /// Keyed by identifier with exact, case-sensitive matching; repeated calls for one
        /// identifier in a transaction share one writer and therefore see each other's unflushed
        /// saves.
        /// </summary>
        private Dictionary<String, FileArtDocumentWriter> enlisted_writers = new Dictionary<string, FileArtDocumentWriter>();

        internal FileArtDataConnection()
        {
        }


        internal String ArtDocumentsRootPath
        {
            get;
            set;
        }

        internal String ArtDocumentNameFormat
        {
            get;
            set;
        }
        
        public override ArtDocumentDataConnection OpenDocument(String documentIdentifier)
        {
            return new FileArtDocumentDataConnection(this, documentIdentifier);
        }
        #region IEnlistmentNotification Members

        /// <summary>
        /// Writes each writer's held stream to its file, then forgets all writers.
        /// </summary>
        public void Commit(Enlistment enlistment)
        {
            foreach (KeyValuePair<string, FileArtDocumentWriter> pair in enlisted_writers)
            {
                pair.Value.Flush();
            }
            clearEnlisted();
            enlistment.Done();
        }

        public void InDoubt(Enlistment enlistment)
        {
            foreach (KeyValuePair<string, FileArtDocumentWriter> pair in enlisted_writers)
            {
                pair.Value.Dispose();
            }
            clearEnlisted();
            enlistment.Done();
        }

        /// <summary>
        /// Votes prepared unconditionally; the actual file writes happen in Commit.
        /// </summary>
        public void Prepare(PreparingEnlistment preparingEnlistment)
        {
            preparingEnlistment.Prepared();
        }

        /// <summary>
        /// Disposing drops each held stream and closes the writer's file without writing it.
        /// </summary>
        public void Rollback(Enlistment enlistment)
        {
            foreach (KeyValuePair<string, FileArtDocumentWriter> pair in enlisted_writers)
            {
                pair.Value.Dispose();
            }
            clearEnlisted();
            enlistment.Done();
        }

        #endregion

        /// <summary>
        /// verifyEnlisted runs first, so the choice between a throwaway writer and an enlisted one
        /// reflects the current transaction.
        /// </summary>
        internal Stream OpenStream(String identifier)
        {
            verifyEnlisted();
            if (!enlisted_in_transaction)
            {
                FileArtDocumentWriter writer = new FileArtDocumentWriter(identifier, false, this.ArtDocumentsRootPath, this.ArtDocumentNameFormat);
                return writer.ReadStream();
            }
            else
            {
                FileArtDocumentWriter writer = null;
                if (!enlisted_writers.TryGetValue(identifier, out writer))
                {
                    writer = new FileArtDocumentWriter(identifier, true, this.ArtDocumentsRootPath, this.ArtDocumentNameFormat);
                    enlisted_writers.Add(identifier, writer);
                }

                // Reads through the shared writer, so a read after a save in the same transaction
                // returns the unflushed data.
                return writer.ReadStream();
            }
            
        }

        internal void SaveStream(String identifier, Stream stream)
        {
            verifyEnlisted();
            if (!enlisted_in_transaction)
            {
                FileArtDocumentWriter writer = new FileArtDocumentWriter(identifier, false, this.ArtDocumentsRootPath, this.ArtDocumentNameFormat);
                writer.SaveStream(stream);
            }
            else
            {
                FileArtDocumentWriter writer = null;
                if (!enlisted_writers.TryGetValue(identifier, out writer))
                {
                    writer = new FileArtDocumentWriter(identifier, true, this.ArtDocumentsRootPath, this.ArtDocumentNameFormat);
                    enlisted_writers.Add(identifier, writer);
                }
                writer.SaveStream(stream);
            }
        }

        /// <summary>
        /// Closing releases nothing; enlisted writers are released only by the transaction outcome.
        /// </summary>
        protected override void Closed()
        {
        }

        private void clearEnlisted()
        {
            enlisted_writers.Clear();
            enlisted_in_transaction = false;
        }

        /// <summary>
        /// Enlists only when not yet enlisted and an ambient transaction exists and is Active. With
        /// EnlistmentOptions.None the enlistment is volatile, so there is no recovery after a
        /// crash.
        /// </summary>
        private void verifyEnlisted()
        {
            if (enlisted_in_transaction || Transaction.Current == null || Transaction.Current.TransactionInformation.Status != TransactionStatus.Active)
            {
                return;
            }

            Transaction.Current.EnlistVolatile(this, EnlistmentOptions.None);
            enlisted_in_transaction = true;
        }
    }
}
