/*
 * Adds an exception list to pipeline task arguments. Derived types append to it under the
 * inherited SyncRoot, and Errors exposes it for reading only.
 */
using System;
using System.Collections.Generic;

namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline {
    public abstract class AbstractPipelineExceptionDelegateArgs<T> : AbstractPipelineDelegateArgs<T> {
        protected List<Exception> errors;

        protected AbstractPipelineExceptionDelegateArgs() {
            this.errors = new List<Exception>();
        }

        /// <summary>
        /// 错误异常
        /// </summary>
        public IEnumerable<Exception> Errors {
            get {
                // The lock stays held across the whole yield loop, so a writer waits until the
                // caller finishes enumerating or disposes the enumerator.
                lock(SyncRoot) {
                    foreach(var item in this.errors) {
                        yield return item;
                    }
                }
            }
        }
    }
}
