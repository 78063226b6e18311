/*
 * Turns the raw header text of an email into an ordered list of relay hops for display. GetIP (or
 * GetIP_old) scans the Received-style lines. From each one it takes a host (the first IPv4
 * address, or else the name before "with") and a timestamp, and returns them as "host__time"
 * strings. It also returns the first relay domain found after "by" in a "from" line. GetData then
 * pairs neighbouring strings into EmailHopDetails objects, and GetOriginatingEntry can prepend a
 * hop built from an X-Originating-IP header. The private regex and line helpers share the
 * EmailTags list, which marks where one header ends; failures inside the parsing methods are
 * logged and swallowed, so callers can get partial, empty or null results.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using TORTEZA.DalvoNix;
using SysFramework.Widgets.BriroNex.TabPages;
using System.Windows.Forms;

namespace SysFramework.Widgets.BriroNex.TabPages.Presenter
{
    /// <summary>
    /// EmailHopViewPresenter - Your email hop display
    /// </summary>
    class EmailHopViewPresenter : ViewPresenter
    {
        #region Class Attributes
        /// <summary>
        /// Name passed to MainUserControl.LogError so logged errors show which presenter raised
        /// them.
        /// </summary>
        private const String CLASS_NAME = "EmailHopViewPresenter";
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for the EmailHopViewPresenter
        /// </summary>
        public EmailHopViewPresenter()
        {
            // Header names that mark the start of a new header. ContainsEmailTag uses them to stop
            // collecting the continuation lines of a Received entry, so a value that spans several
            // physical lines is joined only up to the next tagged line. Both sides are lower-cased
            // before comparing, so the mixed case here does not matter.
            this.EmailTags = new string[] { RECIVED_BY, X_RECIVED_BY, RECIVED_FROM, "Received-SPF:", "Authentication-Results:", "delivered-to:", "return-path:", "from:", "to:", "Subject:", "date:", "cc:", "bcc:", "message-id:", "MIME-Version:", "Content-Type:", "Content-Length:", "X-Mailer:", "Thread-Index:", "Content-Language:", "Content-Transfer-Encoding:", "Delivered-To:", "Sent:", "Posted By:", "X-Apparently-To:", "X-YMailISG:", X_ORIGINATING_IP, "Content-Transfer-Encoding:", "DKIM-Signature:", "x-mimeole:" };
        }
        #endregion

        #region Attributes
        /// <summary>
        /// Prefixes tested with StartsWith in GetIP against the lower-cased, trimmed line, and
        /// reused there as character sets for TrimStart. The "=" forms accept headers written with
        /// an equals sign instead of a colon.
        /// </summary>
        internal const string RECEIVED = "received:";
        internal const string X_RECEIVED = "x-received:";
        internal const string RECEIVED2 = "received=";
        internal const string x_RECEIVED2 = "x-received=";
        /// <summary>
        /// Keywords inside a Received value. GetIP picks the "by" branch or the "from" branch by
        /// which of these the value starts with once the prefix is trimmed.
        /// </summary>
        internal const string BY = "by";
        internal const string FROM = "from";
        /// <summary>
        /// Whole-phrase forms searched with Contains by GetIP_old. RECIVED_BY, X_RECIVED_BY and
        /// RECIVED_FROM are also in EmailTags, so a following Received header ends a continuation
        /// scan.
        /// </summary>
        internal const string RECIVED_BY = "received: by";
        internal const string RECIVED_BY2 = "received=by";
        internal const string X_RECIVED_BY = "x-received: by";
        internal const string X_RECIVED_BY2 = "x-received=by";
        internal const string RECIVED_FROM = "received: from";
        internal const string RECIVED_FROM2 = "received=from";
        internal const string X_RECIVED_FROM2 = "x-received=from";
        internal const string X_RECIVED_FROM = "x-received: from";
        /// <summary>
        /// Marker searched for case-sensitively by GetOriginatingEntry; it is also one of the
        /// EmailTags.
        /// </summary>
        internal const string X_ORIGINATING_IP = "X-Originating-IP:";
        /// <summary>
        /// Word that ends the host part of a Received value in GetIpAlternateName and
        /// GetDestinationAlternateName.
        /// </summary>
        internal const string WITH_TAG = "with";
        /// <summary>
        /// Filled once in the constructor; read by IsMailTag and ContainsEmailTag.
        /// </summary>
        private string[] EmailTags;
        #endregion

        #region Methods

        /// <summary>
        /// IP - DateTime structure
        /// </summary>
        internal class EmailHopDetails
        {
            /// <summary>
            /// Sending host of the hop, upper-cased by GetData; an IPv4 address or a host name.
            /// </summary>
            internal string SourceIP;
            /// <summary>
            /// Receiving host of the hop; stays null when no destination text was available.
            /// </summary>
            internal string DestinationIP;
            /// <summary>
            /// Timestamp text as parsed, upper-cased. It stays null when the entry had no time
            /// part, and for the hop added by GetOriginatingEntry.
            /// </summary>
            internal string Time;
        }

        /// <summary>
        /// GetData - From the ArrayList create the IP-DateTime structure
        /// </summary>
        /// <param name="p_IPList"></param>
        /// <returns></returns>
        internal void GetData(ArrayList p_IPList, string DestinationDomainName, out ArrayList emailHopDetails)
        {
            // Pairs the "host__time" strings from GetIP into hops. With one entry, that entry is
            // the source and DestinationDomainName is the destination. With two or more, entry k
            // is the source and entry k-1 gives the destination and time, walking from the last
            // entry down to index 1, so N entries give N-1 hops. Example:
            // ["a__t1","b__t2","c__t3"] gives (C→B, T2) and then (B→A, T1).
            int ListCount = 0;
            string timeString = string.Empty;
            String sourceIP = string.Empty;
            String destinationIP = string.Empty;
            string time = string.Empty;
            string[] strArray = null;

            EmailHopViewPresenter.EmailHopDetails objEmailHopDetails = null;
            // If p_IPList is null, Count throws before the list is created, so the caller gets
            // null rather than an empty list.
            emailHopDetails = null;
          
            try
            {
                ListCount = p_IPList.Count;
                emailHopDetails = new ArrayList();
                switch (ListCount)
                {
                    // No entries gives an empty list.
                    case 0:
                        break;
                    case 1:
                        time = p_IPList[0].ToString();
                        // Splits "host__time" on the double underscore with empty parts dropped,
                        // so "host__" yields one element and the time stays empty.
                        strArray = time.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                        sourceIP = strArray[0];
                        if (strArray.Length > 1)
                        {
                            timeString = strArray[1];
                        }
                        // destinationIP has not been assigned before this point, so the single hop
                        // always takes the domain name from GetIP. If that name is null,
                        // DestinationIP stays null.
                        if (string.IsNullOrEmpty(destinationIP))
                        {
                            destinationIP = DestinationDomainName;
                        }
                        objEmailHopDetails = new EmailHopViewPresenter.EmailHopDetails();
                        // Each field is set only when its text is non-empty, so missing parts stay
                        // null. Values are upper-cased for display.
                        if (!string.IsNullOrEmpty(sourceIP))
                        {
                            objEmailHopDetails.SourceIP = sourceIP.ToUpper();
                        }
                        if (!string.IsNullOrEmpty(destinationIP))
                        {
                            objEmailHopDetails.DestinationIP = destinationIP.ToUpper();
                        }
                        if (!string.IsNullOrEmpty(timeString))
                        {
                            objEmailHopDetails.Time = timeString.ToUpper();
                        }
                        emailHopDetails.Add(objEmailHopDetails);
                        break;
                    default:
                        {
                            emailHopDetails = new ArrayList();
                            // Stopping at k = 1 keeps k - 1 from going below zero. Index 0 appears
                            // only as the destination of the last hop added.
                            for (int k = ListCount - 1; k > 0; k--)
                            {
                                try
                                {
                                    /*
                                    *Always ensure that the list count is 1 greater than this 
                                    *loop counter as we are always going to fetch the next 
                                    *string in the loop.
                                    */
                                    time = p_IPList[k].ToString();
                                    strArray = time.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                                    // Only the host of entry k is used; its time part is dropped,
                                    // because the hop's time comes from entry k-1.
                                    sourceIP = strArray[0];
                                    time = string.Empty;
                                    strArray = null;
                                    // Reset so that a time from the previous pair cannot carry
                                    // over when entry k-1 has no time part.
                                    timeString = string.Empty;
                                    time = p_IPList[k - 1].ToString();
                                    strArray = time.Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
                                    destinationIP = strArray[0];
                                    if (strArray.Length > 1)
                                    {
                                        timeString = strArray[1];
                                    }
                                    if (string.IsNullOrEmpty(destinationIP))
                                    {
                                        destinationIP = DestinationDomainName;
                                    }

                                    EmailHopViewPresenter.EmailHopDetails obj = new EmailHopViewPresenter.EmailHopDetails();
                                    if (!string.IsNullOrEmpty(sourceIP))
                                    {
                                        obj.SourceIP = sourceIP.ToUpper();
                                    }
                                    if (!string.IsNullOrEmpty(destinationIP))
                                    {
                                        obj.DestinationIP = destinationIP.ToUpper();
                                    }
                                    if (!string.IsNullOrEmpty(timeString))
                                    {
                                        obj.Time = timeString.ToUpper();
                                    }
                                    emailHopDetails.Add(obj);
                                }
                                catch (Exception excep)
                                {
                                    // A malformed entry, such as an empty string whose split has
                                    // no first element, is logged and that hop is skipped. The
                                    // loop carries on with the next pair.
                                    MainUserControl.LogError(CLASS_NAME, "GetData", excep);
                                }
                            }
                            break;
                        }
                }
            }
            catch (Exception excep)
            {
                MainUserControl.LogError(CLASS_NAME, "GetData", excep);
            }
            // Assigning null only drops this method's own references; the caller's list and
            // strings are unchanged.
            p_IPList = null;
            DestinationDomainName = null;
            sourceIP = null;
            destinationIP = null;
            timeString = null;
            time = null;
            strArray = null;

        }

        /// <summary>
        /// GetOriginatingEntry - Insert the originating IP as the first hop
        /// </summary>
        /// <param name="pMsgHeader"></param>
        /// <param name="pemailHopDetails"></param>
        internal void GetOriginatingEntry(string pMsgHeader, ref ArrayList pemailHopDetails)
        {
            // Prepends one hop whose source is the first IPv4 address on the X-Originating-IP line
            // and whose destination is the current first hop's source, so it needs a list already
            // filled by GetData. Nothing is added if the marker is absent (the match is
            // case-sensitive), if the line has no address, or if the list is empty. A null header
            // or list throws and is logged. The new hop has no time.
            EmailHopViewPresenter.EmailHopDetails objEmailHopDetails = null;
            try
            {
                if (pMsgHeader.Contains(X_ORIGINATING_IP))
                {
                    // Cuts the header from the marker onward, so element 0 after getLines is the
                    // marker's own line, with any tab-folded continuation. Addresses in later
                    // headers are not picked up.
                    string subOriginatingStr = pMsgHeader.Substring(pMsgHeader.IndexOf(X_ORIGINATING_IP));
                    string[] lines = getLines(subOriginatingStr);
                    System.Text.RegularExpressions.MatchCollection destinationIPs = GetIPAddress(lines[0]);
                    if (destinationIPs != null && destinationIPs.Count > 0 && pemailHopDetails.Count > 0)
                    {
                        objEmailHopDetails = new EmailHopViewPresenter.EmailHopDetails();
                        objEmailHopDetails.SourceIP = destinationIPs[0].Value.ToString();
                        // Chains the new hop onto the list: its destination is the source of the
                        // hop that was first until now.
                        objEmailHopDetails.DestinationIP = ((EmailHopViewPresenter.EmailHopDetails)pemailHopDetails[0]).SourceIP;
                        pemailHopDetails.Insert(0, objEmailHopDetails);
                    }
                }
            }
            catch (Exception excep)
            {
                MainUserControl.LogError(CLASS_NAME, " == GetOriginatingEntry ", excep);
            }
        }

        /// <summary>
        /// GetIPAddress - Via Expression extract the IPv4 addresses
        /// </summary>
        /// <param name="p_EmailHeader"></param>
        /// <returns></returns>
        private MatchCollection GetIPAddress(string p_EmailHeader)
        {
            // Returns every dotted group of four one-to-three-digit numbers, in order of
            // appearance; the parts are not range-checked. Returns null if matching throws, for
            // example on null input.
            System.Text.RegularExpressions.MatchCollection matches = null;
            try
            {
                System.Text.RegularExpressions.Regex objRegEx = new System.Text.RegularExpressions.Regex("\\b\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\.\\d{1,3}\\b");
                matches = objRegEx.Matches(p_EmailHeader);
            }
            catch (Exception Excep)
            {
                MainUserControl.LogError(CLASS_NAME, "GetIPAddress", Excep);
            }
            return matches;
        }

        /// <summary>
        /// GetIP_old - Collect the IP and time of each received entry
        /// </summary>
        /// <param name="p_EMLHeader"></param>
        /// <returns></returns>
        internal ArrayList GetIP_old(string p_EMLHeader, out string DestinationDomainName)
        {
            // Scans the header line by line like GetIP, but a line qualifies if it contains a
            // Received "by" or "from" phrase anywhere, not only at its start. The domain is the
            // whole "by <name>" match with Replace removing every "by" from it, and there is no
            // fallback name when that match fails. Results use the same "host__time" format and
            // the same de-duplication.
            ArrayList SourceIPList = new ArrayList();
            DestinationDomainName = null;
            try
            {
                try
                {
                    string[] lines = getLines(p_EMLHeader.Trim());
                    for (int i = 0; i < lines.Length; i++)
                    {
                        try
                        {
                            string line = lines[i].ToLower().Trim();
                            if (line.Contains(RECIVED_BY.ToLower()) || line.Contains(X_RECIVED_BY.ToLower()) || line.Contains(X_RECIVED_BY2.ToLower()) || line.Contains(RECIVED_BY2.ToLower()))
                            {
                                System.Text.RegularExpressions.MatchCollection IPMatches = GetIPAddress(line);
                                String time = string.Empty;
                                String sourceIP = string.Empty;
                                if (IPMatches.Count > 0)
                                {
                                    sourceIP = IPMatches[0].Value.ToString();
                                }
                                if (string.IsNullOrEmpty(sourceIP))
                                {
                                    sourceIP = GetIpAlternateName(line);
                                    if (string.IsNullOrEmpty(sourceIP))
                                    {
                                        continue;
                                    }
                                }
                                for (int j = 0; i + j < lines.Length; j++)
                                {
                                    if (j > 0)
                                    {
                                        if (ContainsEmailTag(lines[i + j].ToLower().Trim()))
                                        {
                                            break;
                                        }
                                        line = line + " " + lines[i + j].ToLower().Trim();
                                    }
                                    System.Text.RegularExpressions.MatchCollection datematches = GetTime(line);
                                    if (datematches.Count > 0)
                                    {
                                        time = datematches[0].Value;
                                        break;
                                    }
                                    else
                                    {
                                        time = GetTheDateTime(line);
                                    }
                                }
                                if (!SourceIPList.Contains(sourceIP + "__" + time))
                                {
                                    SourceIPList.Add(sourceIP + "__" + time);
                                }
                            }
                            // This test sees line after the by-branch above may have appended
                            // continuation lines to it, so a line matching both phrases is tested
                            // on the longer text.
                            if (line.Contains(RECIVED_FROM.ToLower()) || line.Contains(X_RECIVED_FROM.ToLower()) || line.Contains(X_RECIVED_FROM2.ToLower()) || line.Contains(RECIVED_FROM2.ToLower()))
                            {
                                System.Text.RegularExpressions.MatchCollection IPMatches = GetIPAddress(line);

                                String time = string.Empty;
                                String destinationIP = string.Empty;
                                if (IPMatches.Count > 0)
                                {
                                    destinationIP = IPMatches[0].Value.ToString();
                                }
                                if (string.IsNullOrEmpty(destinationIP))
                                {
                                    destinationIP = GetIpAlternateName(line);
                                    if (string.IsNullOrEmpty(destinationIP))
                                    {
                                        continue;
                                    }
                                }
                                for (int j = 0; i + j < lines.Length; j++)
                                {
                                    if (j > 0)
                                    {
                                        if (ContainsEmailTag(lines[i + j].ToLower().Trim()))
                                        {
                                            break;
                                        }
                                        line = line + " " + lines[i + j].ToLower().Trim();
                                    }
                                    // Only the non-x forms of the from-phrase can set the domain
                                    // name.
                                    if (line.Contains(RECIVED_FROM.ToLower()) || line.Contains(RECIVED_FROM2.ToLower()))
                                    {
                                        IPMatches = GetDestinaionDomain(line);
                                        if (IPMatches.Count > 0)
                                        {
                                            if (string.IsNullOrEmpty(DestinationDomainName))
                                            {
                                                DestinationDomainName = IPMatches[0].Value.Replace(BY, "");
                                            }
                                        }
                                    }

                                    System.Text.RegularExpressions.MatchCollection datematches = GetTime(line);
                                    if (datematches.Count > 0)
                                    {
                                        time = datematches[0].Value;
                                        break;
                                    }
                                    else
                                    {
                                        time = GetTheDateTime(line);
                                    }
                                }
                                if (!SourceIPList.Contains(destinationIP + "__" + time))
                                {
                                    SourceIPList.Add(destinationIP + "__" + time);
                                }
                            }

                        }
                        catch (Exception exception)
                        {
                            MainUserControl.LogError(CLASS_NAME, "GetIP", exception);
                        }
                    }
                }
                catch (Exception exception)
                {
                    MainUserControl.LogError(CLASS_NAME, "GetIP", exception);
                }
            }
            finally
            {
                // Clearing the parameter does not affect the caller's string.
                p_EMLHeader = null;
            }
            return SourceIPList;
        }

        /// <summary>
        /// GetIP - Collect the IP and time of each received entry
        /// </summary>
        /// <param name="p_EMLHeader"></param>
        /// <returns></returns>
        internal ArrayList GetIP(string p_EMLHeader, out string DestinationDomainName)
        {
            // Main header scanner. Each line starting with a Received or X-Received prefix (colon
            // or "=" form) yields one "host__time" entry, in header order, with exact duplicates
            // and host-less lines skipped. DestinationDomainName gets the first domain found after
            // "by" in a value starting with "from", or else a name from
            // GetDestinationAlternateName. It stays null if neither finds one. The list and the
            // name are meant to be passed on to GetData.
            ArrayList SourceIPList = new ArrayList();
            DestinationDomainName = null;
            try
            {
                // A null header throws on Trim here and is caught below, which gives an empty
                // list.
                string[] lines = getLines(p_EMLHeader.Trim());
                for (int i = 0; i < lines.Length; i++)
                {
                    try
                    {
                        // Because of this lower-casing, all later matches, tag checks and returned
                        // strings are lower-case; GetData upper-cases them later.
                        string line = lines[i].ToLower().Trim();
                        if (line.ToLower().StartsWith(RECEIVED) || line.ToLower().StartsWith(X_RECEIVED) || line.ToLower().StartsWith(RECEIVED2) || line.ToLower().StartsWith(x_RECEIVED2))
                        {
                            // TrimStart with a char array strips any leading run of those
                            // characters, not the literal prefix. Applying the four sets in turn
                            // clears each form: for "x-received=from a", the second set removes
                            // "x-received" and the third removes "=". "by" and "from" survive
                            // because neither 'b' nor 'f' is in any set.
                            line = line.TrimStart(RECEIVED.ToCharArray()).Trim();
                            line = line.TrimStart(X_RECEIVED.ToCharArray()).Trim();
                            line = line.TrimStart(RECEIVED2.ToCharArray()).Trim();
                            line = line.TrimStart(x_RECEIVED2.ToCharArray()).Trim();

                            if (line.StartsWith(BY))
                            {
                                System.Text.RegularExpressions.MatchCollection IPMatches = GetIPAddress(line);
                                String time = string.Empty;
                                String sourceIP = string.Empty;
                                // The first address on the line wins when there are several.
                                if (IPMatches.Count > 0)
                                {
                                    sourceIP = IPMatches[0].Value.ToString();
                                }
                                // With no address, the name before "with" is used instead. A line
                                // yielding neither is skipped entirely, time included.
                                if (string.IsNullOrEmpty(sourceIP))
                                {
                                    sourceIP = GetIpAlternateName(line);
                                    if (string.IsNullOrEmpty(sourceIP))
                                    {
                                        continue;
                                    }
                                }
                                // At j = 0 the entry's own line is tested. Each later step first
                                // stops at any line containing a known header tag, otherwise
                                // appends that line with a space and looks for a time again. The
                                // scan ends at the first full date match, the next tagged header
                                // or the last line.
                                for (int j = 0; i + j < lines.Length; j++)
                                {
                                    if (j > 0)
                                    {
                                        if (ContainsEmailTag(lines[i + j].ToLower().Trim()))
                                        {
                                            break;
                                        }
                                        line = line + " " + lines[i + j].ToLower().Trim();
                                    }
                                    // A full date match ends the scan. Otherwise time becomes the
                                    // text after the first ';' seen so far, which is null while no
                                    // ';' has appeared. A null time makes the entry "host__".
                                    System.Text.RegularExpressions.MatchCollection datematches = GetTime(line);
                                    if (datematches.Count > 0)
                                    {
                                        time = datematches[0].Value;
                                        break;
                                    }
                                    else
                                    {
                                        time = GetTheDateTime(line);
                                    }
                                }
                                // The key combines host and time, so the same relay at two
                                // different times yields two entries, while an identical pair is
                                // kept once.
                                if (!SourceIPList.Contains(sourceIP + "__" + time))
                                {
                                    SourceIPList.Add(sourceIP + "__" + time);
                                }
                            }
                            // A line that took the by-branch still starts with "by", since only
                            // text was appended, so the two branches do not both run for one line.
                            if (line.StartsWith(FROM))
                            {
                                System.Text.RegularExpressions.MatchCollection IPMatches = GetIPAddress(line);

                                String time = string.Empty;
                                String destinationIP = string.Empty;
                                if (IPMatches.Count > 0)
                                {
                                    destinationIP = IPMatches[0].Value.ToString();
                                }
                                if (string.IsNullOrEmpty(destinationIP))
                                {
                                    destinationIP = GetIpAlternateName(line);
                                    if (string.IsNullOrEmpty(destinationIP))
                                    {
                                        continue;
                                    }
                                }
                                for (int j = 0; i + j < lines.Length; j++)
                                {
                                    if (j > 0)
                                    {
                                        if (ContainsEmailTag(lines[i + j].ToLower().Trim()))
                                        {
                                            break;
                                        }
                                        line = line + " " + lines[i + j].ToLower().Trim();
                                    }
                                    // Text is only appended, so this test stays true throughout
                                    // the scan. The domain search re-runs on each longer text
                                    // until DestinationDomainName has a value.
                                    if (line.StartsWith(FROM))
                                    {
                                        IPMatches = GetDestinaionDomain(line);
                                        if (IPMatches.Count > 0)
                                        {
                                            if (string.IsNullOrEmpty(DestinationDomainName))
                                            {
                                                // Group 1 is the dotted name after "by". The first
                                                // value set anywhere in the header is kept, even one
                                                // set by the fallback below on shorter text before a
                                                // later, longer text would have matched.
                                                DestinationDomainName = IPMatches[0].Groups[1].Value;
                                            }
                                        }
                                        else
                                        {
                                            if (string.IsNullOrEmpty(DestinationDomainName))
                                            {
                                                // The fallback throws internally (logged, null) when
                                                // the text has no "by"; a null result leaves the
                                                // name free for later lines.
                                                DestinationDomainName = GetDestinationAlternateName(line);
                                            }
                                        }
                                    }
                                    System.Text.RegularExpressions.MatchCollection datematches = GetTime(line);
                                    if (datematches.Count > 0)
                                    {
                                        time = datematches[0].Value;
                                        break;
                                    }
                                    else
                                    {
                                        time = GetTheDateTime(line);
                                    }
                                }
                                if (!SourceIPList.Contains(destinationIP + "__" + time))
                                {
                                    // Entries from "from" lines use the same key format, so the
                                    // list mixes by-hosts and from-hosts in header order.
                                    SourceIPList.Add(destinationIP + "__" + time);
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failure on one line is logged and the scan moves on to the next line.
                        MainUserControl.LogError(CLASS_NAME, "GetIP", exception);
                    }
                }
            }
            catch (Exception exception)
            {
                MainUserControl.LogError(CLASS_NAME, "GetIP", exception);
            }
            return SourceIPList;
        }

        /// <summary>
        /// GetDestinationAlternateName - Get the Alternate Domain Name
        /// </summary>
        /// <param name="pLine"></param>
        /// <returns></returns>
        private string GetDestinationAlternateName(string pLine)
        {
            // Fallback domain: the text from the first "by" up to the first "with", or failing
            // that the first ';'. The first whole-word "by" and "from" are then removed, and the
            // result is lower-cased and trimmed. Example: "from a.b by relay1 with smtp" → "by
            // relay1 " → "relay1". It returns null for null or empty input, and when the text has
            // no "by" because Substring(-1) throws and is logged.
            String Destination = null;
            try
            {
                if (string.IsNullOrEmpty(pLine))
                {
                    return null;
                }
                Destination = pLine.Substring(pLine.IndexOf(BY));

                if (Destination.Contains(WITH_TAG))
                {
                    Destination = Destination.Substring(0, Destination.IndexOf(WITH_TAG));
                }
                else if (Destination.Contains(";"))
                {
                    Destination = Destination.Substring(0, Destination.IndexOf(";"));
                }

                // The \b anchors keep "by" inside a longer word from being removed, and only the
                // first whole-word match goes.
                if (Destination.ToLower().Contains(BY.ToLower()))
                {
                    Destination = new System.Text.RegularExpressions.Regex("\\b" + BY + "\\b").Replace(Destination.ToLower(), "", 1); //the keyword, not its letters in a host name
                }

                if (Destination.ToLower().Contains(FROM.ToLower()))
                {
                    Destination = new System.Text.RegularExpressions.Regex("\\b" + FROM + "\\b").Replace(Destination.ToLower(), "", 1); //the keyword, not its letters in a host name
                }

                Destination = Destination.Trim();
            }
            catch (Exception exception)
            {
                MainUserControl.LogError(CLASS_NAME, " GetDestinationAlternateName ", exception);
            }
            return Destination;
        }

        /// <summary>
        /// GetTheDateTime - Split for Time
        /// </summary>
        /// <param name="f_Line"></param>
        private string GetTheDateTime(string f_Line)
        {
            // Returns the trimmed text after the first ';', which is where Received values carry
            // their date, or null when there is no ';' or the input is null. Example: "by h with
            // smtp; later" → "later".
            String DateInString = null;
            int theIndexOf = -1;
            try
            {
                if (f_Line == null)
                {
                    return null;
                }
                if (f_Line.Contains(";"))
                {
                    theIndexOf = f_Line.IndexOf(";");
                    DateInString = f_Line.Substring(theIndexOf + 1);
                    DateInString = DateInString.Trim();
                }
            }
            catch (Exception exception)
            {
                MainUserControl.LogError(CLASS_NAME, "GetTheDateTime", exception);
            }
            return DateInString;
        }

        /// <summary>
        /// GetIpAlternateName - Get the host name before the "with" tag
        /// </summary>
        /// <param name="f_Line"></param>
        /// <returns></returns>
        private string GetIpAlternateName(string f_Line)
        {
            // Host-name fallback for a line with no IPv4 address: the text before the first
            // "with", with the first whole-word "by" and "from" removed, then lower-cased and
            // trimmed. Example: "by relay1 with smtp" → "by relay1" → "relay1". Returns null for
            // null or empty input and when there is no "with". When "with" is at index 0, the
            // length of -1 throws and the error is logged.
            int theIndexOf = -1;
            String IpAlternateName = null;
            try
            {
                if (string.IsNullOrEmpty(f_Line))
                {
                    return null;
                }
                theIndexOf = f_Line.IndexOf(WITH_TAG);
                if (theIndexOf != -1)
                {
                    // Subtracting one drops the character just before "with", normally the
                    // separating space.
                    IpAlternateName = f_Line.Substring(0, theIndexOf - 1);

                    if (IpAlternateName.ToLower().Contains(BY))
                    {
                        IpAlternateName = new System.Text.RegularExpressions.Regex("\\b" + BY + "\\b").Replace(IpAlternateName.ToLower(), "", 1); //the keyword, not its letters in a host name
                    }
                    if (IpAlternateName.ToLower().Contains(FROM))
                    {
                        IpAlternateName = new System.Text.RegularExpressions.Regex("\\b" + FROM + "\\b").Replace(IpAlternateName.ToLower(), "", 1); //the keyword, not its letters in a host name
                    }

                    IpAlternateName = IpAlternateName.Trim();
                }
            }
            catch (Exception exception)
            {
                MainUserControl.LogError(CLASS_NAME, " GetIpAlternateName ", exception);
            }
            return IpAlternateName;
        }

        /// <summary>
        /// GetTime
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private MatchCollection GetTime(string data)
        {
            // Matches dates shaped as three letters, a comma, a one- or two-digit day, a
            // three-letter month, a four-digit year, hh:mm:ss, a space, a sign and four digits, as
            // in RFC 5322 dates that carry a weekday. Other shapes do not match, and callers then
            // fall back to GetTheDateTime. Returns null if matching throws.
            System.Text.RegularExpressions.MatchCollection matches = null;
            try
            {
                System.Text.RegularExpressions.Regex objRegEx = new System.Text.RegularExpressions.Regex("\\b[A-Za-z]{3}\\,\\s+\\d{1,2}\\s[a-z,A-Z]{3}\\s\\d{4}\\s\\d{2}\\:\\d{2}\\:\\d{2}\\b [\\-\\+]{1}\\d{4}\\b");
                matches = objRegEx.Matches(data);
            }
            catch (Exception exception)
            {
                MainUserControl.LogError(CLASS_NAME, "GetTime", exception);
            }
            return matches;
        }

        /// <summary>
        /// GetDestinaionDomain - Via Expression extract the Domain Name
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private MatchCollection GetDestinaionDomain(string data)
        {
            // Finds the whole word "by" in any case, then whitespace, then a name of at least two
            // dot-separated labels of letters, digits or hyphens, captured as group 1. Example:
            // "from a by mx.host.local with" → group 1 is "mx.host.local". A single-label name
            // such as "by relay1" does not match.
            System.Text.RegularExpressions.MatchCollection matches = null;
            try
            {
                System.Text.RegularExpressions.Regex objRegEx = new System.Text.RegularExpressions.Regex("\\b[bB][yY]\\s+([A-Za-z0-9-]+(?:\\.[A-Za-z0-9-]+)+)");
                matches = objRegEx.Matches(data);
            }
            catch (Exception exception)
            {
                MainUserControl.LogError(CLASS_NAME, "GetDestinaionDomain", exception);
            }
            return matches;
        }

        /// <summary>
        /// getLines - Extract the tags
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string[] getLines(string data)
        {
            // Splits header text into lines after turning each "\n" directly followed by "\t" into
            // "\t", so a tab-folded header stays on one line. Lines folded with spaces stay
            // separate and are joined later by the callers' continuation scans. Empty lines are
            // dropped, and a trailing "\r" stays on each line until callers Trim it. Returns null,
            // after logging, when data is null.
            string[] lines_array = null;
            try
            {
                string[] seperator1 = new string[] { "\n" };
                string tmp = "";
                // check for RFC draft, in lines with more than 78 chars 
                // there are no "\n" but "\n\t"
                for (int i = 0; i < data.Length; i++)
                {
                    try
                    {
                        char c = data[i];
                        // data[i + 1] is read only when c is "\n", because && short-circuits, so
                        // only a final "\n" goes out of range. The empty catch then skips that
                        // character, which changes nothing since the split drops empty lines.
                        if (c == '\n' && data[i + 1] == '\t')
                        {
                            c = '\t';
                        }
                        tmp += c;
                    }
                    catch (Exception)
                    {

                    }
                }
                lines_array = tmp.Split(seperator1, StringSplitOptions.RemoveEmptyEntries);

            }
            catch (Exception exception)
            {
                MainUserControl.LogError(CLASS_NAME, "getLines", exception);
            }
            return lines_array;
        }

        /// <summary>
        /// IsMailTag - Expression postion for the Tag [To, Bcc ] etc....
        /// </summary>
        /// <param name="word"></param>
        /// <returns></returns>
        private bool IsMailTag(string word)
        {
            // True only when the whole trimmed word equals a tag, ignoring case: "From:" matches
            // but "from: a" does not, unlike ContainsEmailTag.
            bool ret_ok = false;
            try
            {
                if (string.IsNullOrEmpty(word))
                {
                    return false;
                }
                string test = word.ToLower().Trim();
                for (int i = 0; i < this.EmailTags.Length; i++)
                {
                    if (test == this.EmailTags[i].ToLower().Trim())
                    {
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                MainUserControl.LogError(CLASS_NAME, "IsMailTag", exception);
            }
            return ret_ok;
        }

        /// <summary>
        /// ContainsEmailTag -Look for Tag
        /// </summary>
        /// <param name="word"></param>
        private bool ContainsEmailTag(string word)
        {
            // True when the lower-cased line contains any tag anywhere in it, not just at its
            // start. Because "received: by" and "received: from" are tags, the next Received
            // header ends the continuation scan of the current one.
            bool ret_ok = false;
            try
            {
                if (string.IsNullOrEmpty(word))
                {
                    return false;
                }

                string sTextLine = word.ToLower().Trim();
                for (int i = 0; i < this.EmailTags.Length; i++)
                {
                    if (sTextLine.Contains(EmailTags[i].ToLower().Trim()))
                    {
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                MainUserControl.LogError(CLASS_NAME, "ContainsEmailTag", exception);
            }
            return ret_ok;
        }

        /// <summary>
        /// Returns the object to view as passed.
        /// </summary>
        override internal object InitViewDetails(object p_objectToView)
        {
            // Returns its argument unchanged; this presenter does its work through the parsing
            // methods.
            return p_objectToView;
        }

        #endregion
    }
}
