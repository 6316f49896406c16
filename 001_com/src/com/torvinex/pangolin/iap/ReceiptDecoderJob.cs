/*
 * Runs ReceiptDecoder.Decode on a background thread, wrapped in an enumerator that checks the
 * thread once per yield and aborts it after three seconds. The results and any exception come back
 * through the job's fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using JsonFx.Json;

namespace com.torvinex.pangolin.iap
{
    class ReceiptDecoderJob
    {
        internal string purchaseToken;  // Input
        internal List<ReceiptDecoder.IapReceipt> iapReceipts;    // Output
        internal Exception error;       // Output

        public ReceiptDecoderJob(string purchaseToken) {
            this.purchaseToken = purchaseToken;
        }

        /// <summary>
        /// Yields null while the thread is alive. The output fields are read only after the loop,
        /// and after a timeout iapReceipts may still be null when it is logged.
        /// </summary>
        public IEnumerator RunDecode() {
            Thread thread = new Thread(DoDecode);
            thread.Start(this);
            
            var timeoutAt = DateTime.Now.AddSeconds(3);
            while (thread.IsAlive) {
                if (DateTime.Now > timeoutAt) {
                    thread.Abort();
                    break;
                }
                yield return null;
            }

            Logger.InfoCh("iap", "Decoded receipts", JsonWriter.Serialize(iapReceipts, new JsonFx.Json.JsonWriterSettings { PrettyPrint = true }));
            if (error != null) {
                Logger.ErrorCh("iap", 32, "Error decoding receipts ", error.GetType(), error.Message, error.StackTrace);
            }
        }

        /// <summary>
        /// Takes the job as an object because Thread.Start passes it through a parameter. Every
        /// exception is stored in error instead of escaping the thread.
        /// </summary>
        internal static void DoDecode(object jobObj) {
            ReceiptDecoderJob job = (ReceiptDecoderJob)jobObj;
            try {
                job.iapReceipts = ReceiptDecoder.Decode(job.purchaseToken);
            } catch(Exception e) {
                job.error = e;
            }
        }
    }
}
