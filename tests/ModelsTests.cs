using Models.DtoModels;

namespace Tests;

public class ModelsTests
{
    // The supervisor authorisation window titles itself with the permission's description.
    [Fact]
    public void EnumDescriptionIsThePermissionName_OrEmptyForAnUndefinedValue()
    {
        Assert.Equal("脏房设置", EnumHelper.GetEnumDesc(EnumPermission.ZFSZ));
        Assert.Equal(string.Empty, EnumHelper.GetEnumDesc((EnumPermission)99999));
    }
}
