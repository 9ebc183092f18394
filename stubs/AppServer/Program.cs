// Stand-in: plays the Kactus application server, which can't be had here. A plain WCF host (run with Mono)
// of the IKSoIndicWCF contract over net.tcp, one instance per session, with the providers kept in memory.
// Usage: mono AppServer.exe net.tcp://localhost:8523/ KSoIndicWCF   (serves until its input ends)
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Text;
using System.Xml;
using KSoIndicBD.ServiceReference;

namespace AppServer
{
    // IncludeExceptionDetailInFaults: else Mono sends a FaultException's text as a generic internal error.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KSoIndicWCF : IKSoIndicWCF
    {
        static readonly Dictionary<string, List<string>> proveedores = new Dictionary<string, List<string>>();
        bool logueado;

        void ValidaSesion()
        {
            if (!logueado) throw new FaultException("La sesion no ha hecho ProgramLogin");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuario = pDataIN == null || pDataIN.Length == 0 ? "" : Convert.ToString(pDataIN[0]);
            pDataOUT = null;
            pStError = "";
            if (usuario == "")
            {
                pStError = "Usuario no valido";
                return 0;
            }
            logueado = true;
            pDataOUT = new object[] { usuario, DateTime.Now };
            return 1;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidaSesion();
            string texto = Delta is byte[] ? Encoding.UTF8.GetString((byte[])Delta) : Convert.ToString(Delta);
            lock (proveedores)
            {
                if (!proveedores.ContainsKey(ProviderName)) proveedores[ProviderName] = new List<string>();
                proveedores[ProviderName].AddRange(texto.Split('\n'));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidaSesion();
            List<string> registros;
            lock (proveedores)
            {
                if (!proveedores.TryGetValue(ProviderName, out registros)) throw new FaultException("El proveedor " + ProviderName + " no tiene registros");
                registros = registros.Take(Count < 0 ? registros.Count : Count).ToList();
            }
            RecsOut = registros.Count;
            return Encoding.UTF8.GetBytes(string.Join("\n", registros));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidaSesion();
            return Data.Length + ":" + string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            ValidaSesion();
            lock (proveedores) return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidaSesion();
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidaSesion();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidaSesion();
            Params = CommandText;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidaSesion();
            pDataOUT = pDataIN;
            return 1;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidaSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidaSesion();
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidaSesion();
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidaSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidaSesion();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidaSesion();
            pDataOUT = pDataIN;
            pStError = "";
            return 1;
        }
    }

    // Mono's ServiceHost sends a fault without RelatesTo, so the .NET client can't match it to its call.
    class RelatesToFaults : IEndpointBehavior, IDispatchMessageInspector
    {
        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            return request.Headers.MessageId;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
            if (reply != null && reply.Headers.RelatesTo == null) reply.Headers.RelatesTo = (UniqueId)correlationState;
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            endpointDispatcher.DispatchRuntime.MessageInspectors.Add(this);
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) { }
        public void Validate(ServiceEndpoint endpoint) { }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(typeof(KSoIndicWCF), new Uri(args[0]));
            host.AddServiceEndpoint(typeof(IKSoIndicWCF), new NetTcpBinding(SecurityMode.None), args[1]).Behaviors.Add(new RelatesToFaults());
            host.Open();
            Console.WriteLine("AppServer en " + args[0] + args[1]);
            Console.In.ReadToEnd();
            host.Close();
        }
    }
}
