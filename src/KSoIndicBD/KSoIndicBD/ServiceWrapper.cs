using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre el canal de sesion net.tcp al servicio nombreServicio del servidor de aplicaciones en direccionServidor
    /// (p.ej. "net.tcp://localhost:8523/" y "KSoIndicWCF"), sin archivo de configuracion.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String direccionServidor, String nombreServicio)
        {
            Uri uriServicio = new Uri(new Uri(direccionServidor), nombreServicio);
            // SecurityMode.None has to match the server's binding, or the channel fails.
            Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(uriServicio)).CreateChannel();
        }
    }
}
