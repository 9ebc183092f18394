// Stand-in: the IAppServer interface of Delphi's Midas/DataSnap type library, which a Delphi client
// calls on its remote data module. Only the seven AS_* members, as KSoIndicBD.KSoIndic implements them.
using System;

namespace Midas
{
    public interface IAppServer
    {
        object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        object AS_GetRecords(String ProviderName, int Count, out int RecsOut, int Options, String CommandText, ref object Params, ref object OwnerData);
        object AS_DataRequest(String ProviderName, object Data);
        object AS_GetProviderNames();
        object AS_GetParams(String ProviderName, ref object OwnerData);
        object AS_RowRequest(String ProviderName, object Row, int RequestType, ref object OwnerData);
        void AS_Execute(String ProviderName, String CommandText, ref object Params, ref object OwnerData);
    }
}
