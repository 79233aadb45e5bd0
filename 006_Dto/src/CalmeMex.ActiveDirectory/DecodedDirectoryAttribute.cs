/*
 * Turns one LDAP attribute into a list of readable strings, accepting either a
 * System.DirectoryServices PropertyValueCollection or a Protocols DirectoryAttribute. Each
 * constructor records the name, then passes every value to DecodeAttributeObject, which picks a
 * decoding from the attribute name: SIDs and GUIDs from bytes, accountExpires as an integer, a few
 * named attributes as text, some binary attributes skipped, and anything else tried as strict
 * UTF-8 and then as a 64-bit integer. A value that fails to decode is logged as a warning and
 * dropped. DecodedValue can therefore hold fewer entries than the source had.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Security.Principal;
using System.Text;
using CalmeMex.Logging;

// ReSharper disable InconsistentNaming

namespace CalmeMex.ActiveDirectory;

public class DecodedDirectoryAttribute
{
    public string Name { get; private set; }
    public List<string> DecodedValue { get; private set; }
    /// <summary>
    /// Overwritten by each value decoded, so it ends up holding the last one processed.
    /// </summary>
    public object EncodedValue { get; set; }

    public DecodedDirectoryAttribute(PropertyValueCollection property, ILogger logger)
    {
        if (property == null)
        {
            throw new ArgumentNullException(nameof(property), $"Property Value Collection is null");
        }
        if (property.PropertyName == null)
        {
            throw new ArgumentNullException("property.PropertyName", $"Property.Name value is null");
        }

        DecodedValue = new List<string>();
        Name = property.PropertyName;
        foreach (var o in property)
        {
            DecodeAttributeObject(o, logger);
        }
    }

    /// <summary>
    /// Unlike the other constructor, this one does not check for a null argument.
    /// </summary>
    public DecodedDirectoryAttribute(DirectoryAttribute attribute, ILogger logger)
    {
        DecodedValue = new List<string>();
        Name = attribute.Name;
        foreach (var o in attribute)
        {
            DecodeAttributeObject(o, logger);
        }
    }

    public void DecodeAttributeObject(object attributeObject, ILogger logger)
    {
        try
        {
            EncodedValue = attributeObject;

            // throwOnInvalidBytes is true, so invalid UTF-8 throws; the default branch relies on
            // that to fall back to the integer reading.
            var utf8EncodingVar = new UTF8Encoding(false, true);

            // convert System.DirectoryServices.Protocols.DirectoryAttribute (or potentially other types) to the native format
            var directoryAttribute = attributeObject as DirectoryAttribute;
            byte[] attributeAsByteArray;
            try
            {
                // A value that is itself a DirectoryAttribute contributes its first element. If
                // that element can't be read, the exception is caught and the byte form is null.
                attributeAsByteArray = directoryAttribute == null ? attributeObject as byte[] : directoryAttribute[0] as byte[];
            }
            catch
            {
                attributeAsByteArray = null;
            }

            // This string form is used wherever no byte array is available.
            var attributeAsString = directoryAttribute == null ? attributeObject.ToString() : directoryAttribute[0].ToString();

            switch (Name)
            {
                case "objectSid":
                    DecodeSid(attributeAsByteArray, DecodedValue, logger);
                    break;
                case "objectGUID":
                    // Null bytes make the Guid constructor throw. The outer catch logs this and
                    // drops the value.
                    DecodedValue.Add(new Guid(attributeAsByteArray).ToString());
                    break;
                case "accountExpires":
                    DecodedValue.Add(ConvertToFileTimeString(attributeObject, directoryAttribute));
                    break;
                case "displayName":
                case "isDeleted":
                case "memberOf":
                case "userAccountControl":
                    // These attributes may arrive as bytes or as ready-made objects, and both
                    // forms end up as text.
                    DecodedValue.Add(attributeAsByteArray == null ? attributeAsString : utf8EncodingVar.GetString(attributeAsByteArray));
                    break;
                case "msExchBlockedSendersHash":
                case "msExchSendersHash":
                case "msExchSafeSendersHash":
                case "msExchSafeRecipientsHash":
                case "userCertificate":
                case "logonHours": //intentionally do nothing
                    break;
                default:
                    if (attributeAsByteArray != null)
                    {
                        try
                        {
                            DecodedValue.Add(utf8EncodingVar.GetString(attributeAsByteArray));
                        }
                        catch
                        {
                            try
                            {
                                // ToInt64 needs at least 8 bytes, so shorter arrays throw and the
                                // value is silently skipped; longer arrays use their first 8
                                // bytes.
                                DecodedValue.Add(BitConverter.ToInt64(attributeAsByteArray, 0).ToString());
                            }
                            catch
                            {
                                //intentionally do nothing else
                            }
                        }
                    }
                    else
                    {
                        DecodedValue.Add(attributeAsString);
                    }
                    break;
            }
        }
        catch (Exception ex)
        {
            // Keeps the warning readable when the name is empty.
            var attributeName = string.IsNullOrEmpty(Name) ? "-No Name-" : Name;
            logger.Warn("Error decoding attribute " + attributeName + " : " + ex.Message);
        }
    }

    private string ConvertToFileTimeString(object attributeObject, DirectoryAttribute directoryAttribute)
    {
        if (directoryAttribute == null)
        {
            // A byte array is taken to be the number already written as text.
            if (attributeObject is byte[] byteArray)
            {
                return Encoding.UTF8.GetString(byteArray);
            }

            var ADSLargeIntEntry = (ActiveDs.IADsLargeInteger)attributeObject;
            // Joins the two 32-bit halves. LowPart is cast to uint so a negative low half is not
            // sign-extended. For example, HighPart 1 and LowPart -1 give 4294967296 + 4294967295 =
            // 8589934591.
            return (((long)ADSLargeIntEntry.HighPart << 32) + (uint)ADSLargeIntEntry.LowPart).ToString();
        }

        // For the Protocols form, the first element's string is used as it stands.
        return directoryAttribute[0].ToString();
    }

    private void DecodeSid(byte[] objAsBytes, List<string> decodedValue, ILogger logger)
    {
        // Reads the binary SID from offset 0. Null or malformed bytes throw, and the exception is
        // caught and logged in DecodeAttributeObject.
        var sid = new SecurityIdentifier(objAsBytes, 0);
        if (sid == null)
        {
            logger.Warn("Could not create SID from attribute's byte[]");
            return;
        }
        decodedValue.Add(sid.Value.ToString());
    }
}
