/*
 * Carries a product id and payload for a purchase request, recording which of the two were
 * assigned. ToDictionary emits only fields that were both assigned and non-empty, under keys the
 * caller may override.
 */
using System;
using System.Collections.Generic;
using Jackpot.Billing;

namespace Jackpot.Billing
{
    public class PrePurchaseProduct
    {
        /// <summary>
        /// Flags flip to true in the setters, even when the assigned value is null, and nothing
        /// here resets them.
        /// </summary>
        public PrePurchaseProduct.Isset __isset;
        private string id;
        private string payload;

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                __isset.Id = true;
                id = value;
            }
        }
        public string Payload
        {
            get
            {
                return payload;
            }
            set
            {
                __isset.Payload = true;
                payload = value;
            }
        }

        public PrePurchaseProduct()
        {
        }

        public Dictionary<string, string> ToDictionary(string idKey = "productId", string payloadKey = "developerPayload")
        {
            Dictionary<string, string> iaps = new Dictionary<string, string>();
            // Both the isset flag and a non-empty value are needed. With Id="abc" and Payload
            // never set, the result is {"productId":"abc"}. An empty or null Id adds no key.
            if (this.__isset.Id && !string.IsNullOrEmpty(this.Id))
            {
                iaps[idKey] = this.Id;
            }
            if (this.__isset.Payload && !string.IsNullOrEmpty(this.Payload))
            {
                iaps[payloadKey] = this.Payload;
            }
            return iaps;
        }

        [Serializable]
        public struct Isset
        {
            public bool Id;
            public bool Payload;
        }
    }
}
