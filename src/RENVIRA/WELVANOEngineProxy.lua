-- The script side of RENVIRA.WELVANOEngineProxy. Each record is one line written through
-- ULUABase.Debugger.Log:
--   sample <name> <seconds>
--   value <name> <tag> <value>     tag: 1 float, 2 bool, 3 int
--   vector <name> <x> <y> <z>
-- A registered field is named <instanceName or typeName>.<fieldName>.

local Log = ULUABase.Debugger.Log
local types = nil
local samples = {}
local watched = {}

local function logValue(name, value, tag)
	Log("value {0} {1} {2}", name, tag, value)
end

local function logVector(name, x, y, z)
	Log("vector {0} {1} {2} {3}", name, x, y, z)
end

-- The position of a field's type in RegisterValue.SupportedTypes, counted from 1.
local function tagOf(fieldType)
	for i = 0, types.Length - 1 do
		if types[i] == fieldType then return i + 1 end
	end
end

local function write(rv, v)
	local name = (rv.instanceName or rv.typeName) .. "." .. rv.fieldName
	if v.Length == 3 then
		logVector(name, v[0], v[1], v[2])
	else
		logValue(name, v[0], tagOf(rv.fieldInfo.FieldType))
	end
end

-- Reads again every field whose interval has passed; one whose instance is gone is dropped.
local function update()
	local now = os.clock()
	local kept = {}
	for _, rv in ipairs(watched) do
		if now - rv.updateCurrent < rv.updateInterval then
			kept[#kept + 1] = rv
		else
			local v = rv:GetValue()
			if v ~= nil then
				rv.updateCurrent = now
				write(rv, v)
				kept[#kept + 1] = rv
			end
		end
	end
	watched = kept
end

function APIInit(supportedTypes)
	types = supportedTypes
end

function APIPushSample(name)
	update()
	samples[#samples + 1] = { name = name, start = os.clock() }
end

function APIPopSample()
	update()
	local sample = table.remove(samples)
	if sample then Log("sample {0} {1}", sample.name, os.clock() - sample.start) end
end

function APILogValue(name, value, tag)
	update()
	logValue(name, value, tag)
end

function APILogValueV(name, x, y, z)
	update()
	logVector(name, x, y, z)
end

function APIRegister(rv)
	update()
	rv.updateCurrent = os.clock()
	write(rv, rv:GetValue())
	watched[#watched + 1] = rv
end
