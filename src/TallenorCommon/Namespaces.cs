// Namespaces that files of src/ import (using) without taking a type from them.

namespace TallenorCommon
{
}

namespace TallenorCommon.TriggerBackEvent
{
}

namespace TallenorCommon.PreferenceManagement
{
}

namespace TallenorCommon.PetOrganization
{
}

namespace TallenorCommon.CommonClasses
{
}

namespace TallenorCommon.AdSystem
{
}

namespace TallenorCommon.Ad
{
}

namespace TallenorAudio
{
}

namespace CustomEnums
{
}
