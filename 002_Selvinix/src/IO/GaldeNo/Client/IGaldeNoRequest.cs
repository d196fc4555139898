/*
 * A client request is set up through its address, command, version, data, data expectation and
 * validation flags, then sent by one of the Send overloads. IsSent reports whether that has
 * happened. The generic overloads require IBinarySerializable types, either for typed request data
 * or for a typed result returned with the response.
 */
using Selvinix.IO.GaldeNo.Abstractions;
using Selvinix.IO.Serialization;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Selvinix.IO.GaldeNo.Client
{
    internal interface IGaldeNoRequest
    {
        bool                      IsSent          { get; }
        CancellationToken         CancellationToken    { get; }
        GaldeNoVersion          Version         { get; set; }
        GaldeNoAddress          Address         { get; set; }
        byte                      Command         { get; set; }
        byte[]                    Data            { get; set; }
        GaldeNoDataExpectation  DataExpectation { get; set; }
        ResponseValidationFlags   ValidationFlags { get; set; }           
        Task<IGaldeNoResponse>  Send()   ;
        Task<IGaldeNoResult<TResult>>  Send<TResult>() where TResult : IBinarySerializable;
        Task<IGaldeNoResponse> Send<TRequestData>(TRequestData data)  where TRequestData : IBinarySerializable;

        Task<IGaldeNoResult<TResult>> SendResult<TResult>(TResult result) where TResult : IBinarySerializable;
    }
}
