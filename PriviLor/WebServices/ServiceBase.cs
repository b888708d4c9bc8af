/*
 * Provides the HTTP and sync plumbing shared by the web-service classes. It builds authenticated
 * GET and POST requests, runs them, and moves JSON between the server and local data adapters. The
 * routines that take a SyncModel catch most failures and record them on the model as a red colour
 * and error text. The plain DownloadAsync lets exceptions reach the caller. All JSON goes through
 * one lazily created settings object that uses an invariant-culture, day-first date format. A sync
 * pass should call ResetSyncModel first, because the download routines add to the error text
 * instead of replacing it.
 */
namespace PriviLor.WebServices
{
    using System;
    using System.Globalization;
    using System.Net;
    using System.Text;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization.Json;
    using System.Threading.Tasks;

    using Newtonsoft.Json;

    using PriviLor.Shared;
    using PriviLor.ClientModels;
    using PriviLor.DataAccess;
    using PriviLor.ServiceModels;

    public class ServiceBase
    {
        /// <summary>
        /// Null until the SerializerSettings property first creates it, so read it through that
        /// property.
        /// </summary>
        protected JsonSerializerSettings m_serializerSettings;
        /// <summary>
        /// Its access_token goes into the bearer header. It must be non-null before any request is
        /// built, or building throws a NullReferenceException.
        /// </summary>
        protected AuthToken m_authToken;

        public ServiceBase(AuthToken authToken)
        {
            m_authToken = authToken;
        }

        #region "-- Web service methods --"
        /// <summary>
        /// Builds but does not send the request. The current access_token is copied into the header
        /// at this point.
        /// </summary>
        protected HttpWebRequest BuildGetRequest(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(ServiceUtils.BuildUri(url));
            request.Accept = "text/json";
            request.Method = "GET";
            request.ContentType = "application/json; charset=utf-8";
            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + m_authToken.access_token;

            return request;
        }

        /// <summary>
        /// A failed request throws, so callers report the real failure rather than parse its
        /// message as JSON.
        /// </summary>
        protected async Task<string> ExecuteGetRequestAsync(HttpWebRequest request)
        {
            try
            {
                // For error statuses such as 401 or 500, GetResponseAsync throws a WebException,
                // so this method returns only bodies from successful responses.
                using (var response = (HttpWebResponse)await request.GetResponseAsync())
                using (var stream = response.GetResponseStream())
                using (var sr = new StreamReader(stream, Encoding.UTF8))
                    {
                        // The body is always decoded as UTF-8, whatever charset the response
                        // declares.
                        return sr.ReadToEnd();
                    }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes the content into the request body and returns the request ready to send. For null
        /// or empty content, no request is created and null is returned.
        /// </summary>
        protected async Task<HttpWebRequest> BuildPostRequest(string endpoint, string content)
        {
            try
            {
                if (!string.IsNullOrEmpty(content))
                {
                    var buff = Encoding.UTF8.GetBytes(content);
                    var request = (HttpWebRequest)WebRequest.Create(ServiceUtils.BuildUri(endpoint));
                    request.Accept = "text/json";
                    request.Method = "POST";
                    request.ContentType = "application/json; charset=utf-8";
                    request.Headers[HttpRequestHeader.Authorization] = "Bearer " + m_authToken.access_token;
                    // Writing the body happens before any response is requested, so the stream is
                    // closed here before the caller sends the request.
                    using (var stream = await request.GetRequestStreamAsync())
                    {
                        stream.Write(buff, 0, buff.Length);
                    }
                    return request;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return null;
        }

        /// <summary>
        /// This byte overload always builds a request, and a null array throws at content.Length.
        /// The content type is still declared as JSON.
        /// </summary>
        protected async Task<HttpWebRequest> BuildPostRequest(string endpoint, byte[] content)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(ServiceUtils.BuildUri(endpoint));
                request.Accept = "text/json";
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                request.Headers[HttpRequestHeader.Authorization] = "Bearer " + m_authToken.access_token;
                using (var stream = await request.GetRequestStreamAsync())
                {
                    stream.Write(content, 0, content.Length);
                }
                return request;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns only the status code and leaves the body unread. Error statuses surface as a
        /// WebException from GetResponseAsync rather than as a returned code.
        /// </summary>
        protected async Task<HttpStatusCode> ExecutePostRequest(HttpWebRequest request)
        {
            using (var response = (HttpWebResponse)await request.GetResponseAsync())
            using (var stream = response.GetResponseStream())
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("WebResponse not received.");
                }

                return response.StatusCode;
            }
        }

        /// <summary>
        /// Like ExecutePostRequest, but reads and returns the response body text, decoded by
        /// StreamReader's default encoding, UTF-8.
        /// </summary>
        protected async Task<string> ExecutePostRequestWithResponse(HttpWebRequest request)
        {
            using (var response = (HttpWebResponse)await request.GetResponseAsync())
            using (var stream = response.GetResponseStream())
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("WebResponse not received.");
                }

                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
        #endregion

        /// <summary>
        /// Created on first access and reused for the rest of this instance's life. Dates are
        /// written and read as day/month/four-digit year with 24-hour hours and minutes, and
        /// seconds are dropped. The invariant culture keeps this independent of the device's
        /// locale.
        /// </summary>
        protected JsonSerializerSettings SerializerSettings
        {
            get
            {
                if (m_serializerSettings == null)
                {
                    m_serializerSettings = new JsonSerializerSettings()
                    {
                        DateFormatString = "dd/MM/yyyy HH:mm",
                        Culture = CultureInfo.InvariantCulture

                    };
                }
                return m_serializerSettings;
            }
        }

        /// <summary>
        /// Sets the in-progress colour and clears Error. It belongs before a sequence of steps,
        /// because DownloadAsync adds error messages instead of overwriting them.
        /// </summary>
        public void ResetSyncModel(SyncModel model)
        {
            model.Color = ExpectConstants.EXPECT_ACCENT_BLUE;
            model.Error = "";
        }

        #region "--- Sync methods ---"
        /// <summary>
        /// Fetches a JSON array, deserializes it into List&lt;T&gt; and passes it to the adapter's
        /// InsertFromServiceAsync with true. It returns true when the request succeeds, including
        /// an empty body, which stores nothing and leaves the colour unchanged. Failures become
        /// error text on item instead of exceptions.
        /// </summary>
        protected async Task<bool> DownloadAsync<T>(SyncModel item, string endpoint, IDataAdapter dataAdapter) where T : BaseModel
        {
            bool success = false;
            HttpWebRequest request = BuildGetRequest(endpoint);
            // BuildGetRequest runs outside the try, so an exception while building the request
            // propagates instead of being recorded on item.
            if (request != null)
            {
                try
                {
                    // A failed request throws here, and that failure is the error reported.
                    string json = await this.ExecuteGetRequestAsync(request);
                    if (!string.IsNullOrEmpty(json))
                    {
                        var records = JsonConvert.DeserializeObject<List<T>>(json, SerializerSettings);
                        await dataAdapter.InsertFromServiceAsync<T>(records, true);
                        // Green applies to this step only. The finally block turns it back to red
                        // if an earlier step left error text.
                        item.Color = ExpectConstants.GREEN;
                    }
                    success = true;
                }
                catch (Exception e)
                {
                    item.Color = ExpectConstants.RED;
                    // Messages are joined with no separator, so two failures appear as one
                    // run-together string.
                    item.Error += e.Message;
                }
                finally
                {
                    if (!string.IsNullOrEmpty(item.Error))
                        item.Color = ExpectConstants.RED;

                    // Cleared after every step, whether it succeeded or failed.
                    item.IsBusy = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Downloads a single item instead of a list
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item"></param>
        /// <param name="endpoint"></param>
        /// <param name="dataAdapter"></param>
        /// <returns></returns>
        protected async Task<bool> DownloadSingleItemAsync<T>(SyncModel item, string endpoint, IDataAdapter dataAdapter) where T : BaseModel
        {
            bool success = false;
            HttpWebRequest request = BuildGetRequest(endpoint);
            if (request != null)
            {
                try
                {
                    string json = await this.ExecuteGetRequestAsync(request);
                    if (!string.IsNullOrEmpty(json))
                    {
                        // The body is parsed as a single object, not an array. An array response
                        // fails deserialization and is recorded as an error on item.
                        var record = JsonConvert.DeserializeObject<T>(json, SerializerSettings);
                        await dataAdapter.InsertSingleItemFromServiceAsync<T>(record, true);
                        item.Color = ExpectConstants.GREEN;
                    }
                    success = true;
                }
                catch (Exception e)
                {
                    item.Color = ExpectConstants.RED;
                    item.Error += e.Message;
                }
                finally
                {
                    if (!string.IsNullOrEmpty(item.Error))
                        item.Color = ExpectConstants.RED;

                    item.IsBusy = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Does the same fetch-and-store as the SyncModel overload but reports nothing. Exceptions
        /// from the request, parsing or storage reach the caller. It returns true on success,
        /// including when the body is empty.
        /// </summary>
        protected async Task<bool> DownloadAsync<T>(string endpoint, IDataAdapter dataAdapter) where T : BaseModel
        {
            bool success = false;
            HttpWebRequest request = BuildGetRequest(endpoint);
            if (request != null)
            {
                try
                {
                    string json = await this.ExecuteGetRequestAsync(request);
                    if (!string.IsNullOrEmpty(json))
                    {
                        var records = JsonConvert.DeserializeObject<List<T>>(json, SerializerSettings);
                        await dataAdapter.InsertFromServiceAsync<T>(records, true);
                    }
                    success = true;
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return success;
        }

        /// <summary>
        /// Posts content and records the result on item. Null or blank content sends nothing: the
        /// method waits 1.5 seconds and reports success. Only 200 or 201 count as success. A
        /// WebException is recorded and then rethrown, while any other exception is recorded and
        /// the method returns false.
        /// </summary>
        protected async Task<bool> UploadAsync(SyncModel item, string endpoint, string content)
        {
            bool success = false;

            if (!string.IsNullOrWhiteSpace(content))
            {
                try
                {
                    var request = await BuildPostRequest(endpoint, content);
                    if (request != null)
                    {
                        var statusCode = await ExecutePostRequest(request);
                        if ((statusCode == HttpStatusCode.OK) || (statusCode == HttpStatusCode.Created))
                        {
                            item.Color = ExpectConstants.GREEN;
                            success = true;
                            // Clearing Error on success also discards messages left on the same
                            // model by earlier steps.
                            item.Error = string.Empty;
                        }
                        else
                        {
                            // The general catch below handles this, so it becomes error text and a
                            // false return instead of leaving the method.
                            throw new Exception(item.Description + " not uploaded");
                        }
                    }
                }
                catch (WebException webEx)
                {
                    item.Color = ExpectConstants.RED;
                    item.Error = webEx.Message;
                    // Rethrown after recording, so the caller's later steps do not run. The
                    // finally block still clears IsBusy.
                    throw;
                }
                catch (Exception e)
                {
                    item.Color = ExpectConstants.RED;
                    item.Error = e.Message;
                }
                finally
                {
                    item.IsBusy = false;
                }
            }
            else
            {
                // Waits 1.5 seconds even though nothing is sent. The result is success, so callers
                // go on to their download step.
                await Task.Delay(1500);
                success = true;
                item.Color = ExpectConstants.GREEN;
                item.IsBusy = false;
            }

            return success;
        }
        #endregion
    }
}
