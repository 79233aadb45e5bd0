using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using CalmeMex.Model.Common.V2Api;
using System.Runtime.Serialization;

namespace CalmeMex.Model.Common.V3Api.Authentication.AuthenticationStep.Duo
{
    /// <summary>
    /// The preauth request asks the web service to reply with one of three values
    /// that informs the caller what to do next - that user is not enrolled, 
    /// authentication should start (auth) or it should be denied (deny)
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PreauthResult
    {
        // ReSharper disable InconsistentNaming

        [EnumMember(Value = "allow")]
        Allow,

        [EnumMember(Value = "auth")]
        Auth,

        [EnumMember(Value = "deny")]
        Deny,

        [EnumMember(Value = "enroll")]
        Enrol,

        // ReSharper restore InconsistentNaming
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ResponseStatus
    {
        // ReSharper disable InconsistentNaming

        [EnumMember(Value = "FAIL")]
        Fail,

        [EnumMember(Value = "OK")]
        OK,

        // ReSharper restore InconsistentNaming
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum AuthResult
    {
        // ReSharper disable InconsistentNaming

        [EnumMember(Value = "allow")]
        Allow,

        [EnumMember(Value = "deny")]
        Deny,

        // ReSharper restore InconsistentNaming
    }

    [JsonConverter(typeof(StringEnumConverter))]
    // ReSharper disable once InconsistentNaming
    public enum DeviceType
    {
        // ReSharper disable InconsistentNaming

        [EnumMember(Value = "phone")]
        Phone,

        [EnumMember(Value = "token")]
        Token,
        // ReSharper restore InconsistentNaming
    }

    [JsonConverter(typeof(StringEnumConverter))]
    // ReSharper disable once InconsistentNaming
    public enum Capability
    {
        // ReSharper disable InconsistentNaming

        [EnumMember(Value = "auto")]
        Auto,

        [EnumMember(Value = "mobile_otp")]
        MobileOtp,

        [EnumMember(Value = "phone")]
        Phone,

        [EnumMember(Value = "push")]
        Push,

        [EnumMember(Value = "sms")]
        Sms,
        // ReSharper restore InconsistentNaming
    }

    /// <summary>
    /// The result of requests to get Duo enrolment status response.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum EnrolStatusResponse
    {
        // ReSharper disable InconsistentNaming

        /// <summary>
        /// The enrolment has failed.
        /// </summary>
        [EnumMember(Value = "invalid")]
        Invalid,

        /// <summary>
        /// The enrolment was a success.
        /// </summary>
        [EnumMember(Value = "success")]
        Success,

        /// <summary>
        /// We are still waiting for the user to do their part of the enrolment.
        /// </summary>
        [EnumMember(Value = "waiting")]
        Waiting,
        // ReSharper restore InconsistentNaming
    }

    public enum DuoDeviceOption
    {
        Call,
        Passcode,
        Push,
        Text,
        Phone = Call,
        Voice = Call,
        Sms = Text,
    }

    // The authentication request is a post with parameters

    // ... //host/auth/v2/auth
    //               device [auto|phone|token]
    //               factor [auto|push|passcode|phone|sms]
    //             passcode

    // ReSharper disable once InconsistentNaming
    public enum FactorType
    {
        [EnumMember(Value = "auto")]
        Auto,

        [EnumMember(Value = "passcode")]
        Passcode,

        [EnumMember(Value = "phone")]
        Phone,

        [EnumMember(Value = "push")]
        Push,

        [EnumMember(Value = "sms")]
        Sms
    }

    public interface IRequest : IDictionary<string, string>
    {
        string Path { get; }
    }
}
