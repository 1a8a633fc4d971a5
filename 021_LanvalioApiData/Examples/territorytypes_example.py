# TerritoryTypes: the territories an object's ids are kept for.
for territory in [TerritoryTypes.SCEE, TerritoryTypes.PRIDAREN, TerritoryTypes.SCEJ, TerritoryTypes.BELRAVELAsia]:
    print(territory)

def set_entitlement(obj, entitlement):
    obj.EntitlementId[TerritoryTypes.SCEE] = entitlement
