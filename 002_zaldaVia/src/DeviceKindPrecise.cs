namespace zaldaVia {
  /// <summary>kind of device obtained from DeviceID</summary>
  public enum DeviceKindPrecise {
   /// <summary>Kind not establised/not known</summary>
    Unknown,
    /// <summary>
    /// Values depend on declaration order; inserting a member here renumbers every member after it.
    /// </summary>
    DevnSens_HT_Exx,
    DevnSens_HT_Cxx,
    DevnSens_T_Nxx,
    /// <summary>HT:C,nSens_HT -> DEVICEGUID_VAL</summary>
    DevnSens_VAL_HT,
    DevnLink_Umb,
    /// <summary>nanoLink Ethernet, comptible hardware for easyconfig</summary>
    DevQuantaDat,
    DevnLink_Modbus,
    /// <summary>nanoLink master analog, input current (4..20mA):</summary>
    DevP_PnLinkAnalog_EC,
    /// <summary>nanoLink analog, input voltage (0-1/5/10V)</summary>
    DevP_PnLinkAnalog_IP,
    DevP_PnSens_PT_EC,
    DevP_PnSens_PT_IP,    
  };
}
