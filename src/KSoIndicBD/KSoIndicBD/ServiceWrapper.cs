using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal de sesion net.tcp al servicio valueB del servidor de aplicaciones valueA
    /// (p.ej. "net.tcp://localhost:8523/" y "KSoIndicWCF"), sin archivo de configuracion.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String valueA, String valueB)
        {
            Uri uriServicio = new Uri(new Uri(valueA), valueB);
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(uriServicio)).CreateChannel();
        }
    }
}
