/*
 * HTTP GET and POST exposed as enumerators; each result reaches a listener as a response string
 * together with a WwwDeducedError, and a flag says whether a body is expected.
 */
using System.Collections;
using System;
using System.Collections.Generic;

namespace Swrve {
  public interface IRESTClient {
    // Executes GET
    IEnumerator Get(String url, Action<String, WwwDeducedError> listener, bool bodyExpected);

    // Executes POST
    IEnumerator Post(String url, byte[] encodedData, Dictionary<string,string> headers, Action<String, WwwDeducedError> listener, bool bodyExpected);
  }
}
