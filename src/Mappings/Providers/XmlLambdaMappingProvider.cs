/*
 * Resolves the XML mapping for a type by first asking an optional delegate. If the delegate is
 * unset or returns null, it falls back to an optional base provider, and it returns null when
 * neither gives a mapping.
 */
using System;

namespace NXml.Serialization.Mappings.Providers
{
    public class XmlLambdaMappingProvider : IXmlMappingProvider
    {
        private readonly IXmlMappingProvider baseMappingProvider;
        public XmlLambdaMappingProvider() : this(null)
        {
        }

        public XmlLambdaMappingProvider(IXmlMappingProvider baseMappingProvider)
        {
            this.baseMappingProvider = baseMappingProvider;
        }

        public IXmlMappingProvider BaseMappingProvider { get { return baseMappingProvider; } }

        public Func<Type, XmlMapping> Mapper { get; set; }

        public XmlMapping GetMapping(Type type)
        {
            // A null result from Mapper counts as no answer, so the base provider is still asked.
            if (Mapper != null)
            {
                var mapping = Mapper(type);

                if (mapping != null)
                {
                    return mapping;
                }
            }

            if (baseMappingProvider != null)
            {
                return baseMappingProvider.GetMapping(type);
            }

            return null;
        }
    }
}
